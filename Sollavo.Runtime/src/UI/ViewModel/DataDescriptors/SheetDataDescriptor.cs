/*
 * Adds one toggle state whose value reads the sheet's ShowHiddenRowsAndColumns and whose action
 * inverts that flag on each invocation.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.UI.ViewModel.DataDescriptors
{
	public class SheetDataDescriptor : DataDescriptorAdapter<ISheetViewModel>
	{
		public SheetDataDescriptor(ISheetViewModel sheet)
			: base(sheet)
		{
			this.AddState("Unhide Rows and Columns", () => sheet.ShowHiddenRowsAndColumns, () => FlipShowHidden(sheet));
		}

		private void FlipShowHidden(ISheetViewModel sheet)
		{
			sheet.ShowHiddenRowsAndColumns = !sheet.ShowHiddenRowsAndColumns;
		}
	}
}
