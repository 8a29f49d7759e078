using System.Collections.Generic;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for getting the data needed for a target assignment.
	/// </summary>
	public interface ITargetData
	{
		/// <summary>
		/// Returns, if the user is allowed to change the Target in the associated dialog.
		/// </summary>
		bool EditTarget { get; }

		/// <summary>
		/// Gets or sets the name of the Target of the assignment.
		/// </summary>
		string TargetSymbolName { get; set; }

		/// <summary>
		/// Returns the name of the target element or TargetSymbolName if it could not be found.
		/// </summary>
		string TargetElementName { get; }

		/// <summary>
		/// Returns a sorted list with the names of the vpu of the available targets.
		/// If non were found, an empty list is returned.
		/// </summary>
		List<string> VpuNameList { get; }

		/// <summary>
		/// Gets or sets the name of the vpu of a selected target.
		/// </summary>
		string VpuName { get; set; }

		/// <summary>
		/// Gets or sets the vpu of a selected target
		/// </summary>
		Vpu Vpu { get; set; }
	}
}
