using System.Collections.Generic;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
  /// <summary>
  /// Interface for getting the data needed for a SignalGeneratorAssignment
  /// </summary>
  public interface ISignalGeneratorData
  {
    /// <summary>
    /// Returns, if the user is allowed to change the Signal Generator in the associated dialog.
    /// </summary>
    bool EditSignalGenerator { get; }

    /// <summary>
    /// Gets or sets the Signal Generator of the assignment.
    /// </summary>
    string SignalGeneratorName  { get; set; }

    /// <summary>
    /// Returns a sorted list with the names of the available Signal Generator.
    /// If non were found, an empty list is returned.
    /// </summary>
    List<string> SignalGeneratorList { get; }
  }
}
