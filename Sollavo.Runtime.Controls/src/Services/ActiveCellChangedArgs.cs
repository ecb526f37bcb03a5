using System;

namespace Sollavo.Runtime.Controls.Services
{
	/// <summary>
	/// Carries nothing beyond the notice that the active cell changed; the receiver reads the new
	/// active cell from its sheet.
	/// </summary>
	public class ActiveCellChangedArgs : EventArgs
	{
	}
}
