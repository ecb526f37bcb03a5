using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Printing.Models;
using System;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	/// <summary>
	/// Abstraction that performs the mechanics of cycling.
	/// </summary>
	public interface ICycleManager
	{
		/// <summary>
		/// The returned disposable undoes the cell changes made for this cycle; dispose it after
		/// printing the cycle.
		/// </summary>
		IDisposable CycleForm(CycleRange range);
		/// <summary>
		/// Yields one value per copy of the cycle, true where that copy should print the area.
		/// </summary>
		IEnumerable<bool> GetAllowPrint(IForm form, string sheetName, string printAreaId, CycleRange cycle);
		void RequestCancel();
	}
}
