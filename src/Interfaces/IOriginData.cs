namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for getting the data of an origin.
	/// </summary>
	public interface IOriginData
	{
		/// <summary>
		/// True, if the type has an origin.
		/// </summary>
		bool HasOrigin { get; }

		/// <summary>
		/// Returns the name of the origin.
		/// </summary>
		string OriginName { get; }
	}
}
