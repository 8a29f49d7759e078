namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for getting the data needed for an InitialValueAssignment.
	/// </summary>
	public interface IInitialValueData
	{
		/// <summary>
		/// Returns, if the user is allowed to change the initial value in the associated dialog.
		/// </summary>
		bool EditInitialValue { get; }

		/// <summary>
		/// Gets / sets the initial value of the assignment.
		/// The value has to be written in the same notion as given by <see cref="IValueData.PhysicalValuesDisplayName"/> or <see cref="IValueData.InternalValuesDisplayName"/>.
		/// </summary>
		string InitialValueName { get; set; }
	}
}
