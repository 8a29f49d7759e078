using System;
using System.Collections.Generic;

namespace torneTec.SystemDesk.Entities.Simulations.EntityWrappers.Interfaces
{
	/// <summary>
	/// Interface for getting the data needed for a RasterAssignment.
	/// </summary>
	public interface IRasterData
	{
		/// <summary>
		/// Returns, if the user is allowed to change the raster in the associated dialog.
		/// </summary>
		bool EditRaster { get; }

		/// <summary>
		/// Gets or sets the name of the raster of the assignment.
		/// </summary>
		string RasterName { get; set; }

		/// <summary>
		/// Returns a sorted list with the names of all available raster.
		/// </summary>
		List<String> RasterNameList { get; }
	}
}
