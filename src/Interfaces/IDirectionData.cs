using System.Collections.Generic;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for the data of a direction
	/// </summary>
	public interface IDirectionData
	{
		/// <summary>
		/// Returns, if the user is allowed to change the direction in the associated dialog.
		/// </summary>
		bool EditDirection { get; }

		/// <summary>
		/// Gets / sets the name of the direction of the assignment.
		/// </summary>
		string DirectionName { get; set; }

		/// <summary>
		/// Returns a sorted list with the names of all possible directions.
		/// </summary>
		List<string> DirectionNameList { get; }
	}
}
