using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Sollavo.Runtime.Controls.Primitives;

namespace Sollavo.Runtime.Controls.Services
{
	/// <summary>
	/// This interface exposes methods for editing cells in a diagram view
	/// </summary>
	public interface IEditServices
	{
		/// <summary>
		/// Returns a list of controls that are available to edit a cell
		/// </summary>
		ICollection<Control> GetEditControls();

		/// <summary>
		/// Selects and positions the edit control for the specified
		/// dataContext (and region)
		/// </summary>
		Control SelectAndPositionControl(Canvas                        host,
		                                 object                        dataContext,
		                                 IRegion                       region,
		                                 IEnumerable<Control> controls);


		/// <summary>
		/// Event notification for a data updates
		/// </summary>
		event EventHandler DataUpdated;

		/// <summary>
		/// Notify when the active cell has changed
		/// </summary>
		event EventHandler<ActiveCellChangedArgs> ActiveCellChanged;
	}
}
