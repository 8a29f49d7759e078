namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for complex member data
	/// </summary>
	public interface IComplexMemberData
	{
		/// <summary>
		/// Gets / sets the name of the complex member.
		/// </summary>
		string ComplexMemberName { get; set; }

		/// <summary>
		/// True, if the user is allowed to edit the complex member.
		/// </summary>
		bool EditComplexMember { get; }
	}
}
