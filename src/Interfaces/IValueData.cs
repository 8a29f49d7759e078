namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for values.
	/// </summary>
	public interface IValueData
	{
		/// <summary>
		/// Returns the name of the physical values.
		/// </summary>
		string PhysicalValuesDisplayName { get; }

		/// <summary>
		/// Returns the name of the internal values.
		/// </summary>
		string InternalValuesDisplayName { get; }

		/// <summary>
		/// True, if the user is allowed to change the value in the associated dialog.
		/// </summary>
		bool EditValues { get; }
	}
}
