namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for getting the data for a DataType.
	/// </summary>
	public interface IDataTypeData
	{
		/// <summary>
		/// True, if the type is selectable from the library.
		/// </summary>
		bool IsDataTypeSetableFromLibrary { get; }

		/// <summary>
		/// True, if the type is deletable.
		/// </summary>
		bool IsDataTypeDeletable { get; }

		/// <summary>
		/// True, if the type is editable.
		/// </summary>
		bool IsDataTypeEditable { get; }

		/// <summary>
		/// Returns the name of the type.
		/// </summary>
		string DataTypeName { get; }

		/// <summary>
		/// Returns the minimum value of the type.
		/// </summary>
		string MinValue { get; }

		/// <summary>
		/// Returns the maximum value of the type.
		/// </summary>
		string MaxValue { get; }

		/// <summary>
		/// Returns the name of the scaling (if exists)
		/// </summary>
		string ScalingName { get; }
	}
}
