/*
 * Adds cell-level Copy, Cut and Paste to the Tax Manager. Initialize resolves the view model and
 * view from the host and registers one command per operation in three places: the top Edit menu, a
 * Ctrl key binding and the cell context menu. The CommandParameter names which of the three
 * triggered the command. Each execute routine records a usage metric under that source label, then
 * reads or writes the active cell through GetCurrentCellValue and SetCurrentCellValue. Both of
 * those return early when VerifySheetAndFormsetAreNull finds no usable SheetViewModel.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
	[Export("TaxManager", typeof (IPlugin))]
	public class CellClipboardPlugin : IPlugin
	{
		public IDisposable Initialize(IPluginHost host)
		{
			TaxManagerViewModel viewModel = host.Resolve<TaxManagerViewModel>();
			TaxManagerView view = host.Resolve<TaxManagerView>();
			// Enabled only while a form view is active; the string argument is the source label
			// that ends up in the metric name.
			var cmdCopy = new DelegateCommand<string>(s => CellCopyExecute(view, s), s => CanUseClipboard(viewModel));
			host.AddMenuItem(new PluginCommand {Caption = "_Copy", Command = cmdCopy, CommandParameter = "Menu", InputGesture = "Ctrl+C"}, 6D, "TopMenu", "E_dit", "Operations", "_Copy");
			host.AddKeyBinding(new PluginCommand {Command = cmdCopy, CommandParameter = "Keyboard", ShortcutKey = new KeyGesture(Key.C, ModifierKeys.Control)});
			host.AddMenuItem(new PluginCommand {Caption = "_Copy", Command = cmdCopy, CommandParameter = "Contextmenu"}, 2D, "TaxManagerContextMenu", "Cells", "_Copy");
			var cmdCut = new DelegateCommand<string>(s => CellCutExecute(view, s), s => CanUseClipboard(viewModel));
			host.AddMenuItem(new PluginCommand {Caption = "Cu_t", Command = cmdCut, CommandParameter = "Menu", InputGesture = "Ctrl+X"}, 5D, "TopMenu", "E_dit", "Operations", "Cu_t");
			host.AddKeyBinding(new PluginCommand {Command = cmdCut, CommandParameter = "Keyboard", ShortcutKey = new KeyGesture(Key.X, ModifierKeys.Control)});
			host.AddMenuItem(new PluginCommand {Caption = "C_ut", Command = cmdCut, CommandParameter = "Contextmenu"}, 1D, "TaxManagerContextMenu", "Cells", "C_ut");
			var cmdPaste = new DelegateCommand<string>(s => CellPasteExecute(view, s), s => CanUseClipboard(viewModel));
			host.AddMenuItem(new PluginCommand {Caption = "P_aste", Command = cmdPaste, CommandParameter = "Menu", InputGesture = "Ctrl+V"}, 7D, "TopMenu", "E_dit", "Operations", "P_aste");
			host.AddKeyBinding(new PluginCommand {Command = cmdPaste, CommandParameter = "Keyboard", ShortcutKey = new KeyGesture(Key.V, ModifierKeys.Control)});
			host.AddMenuItem(new PluginCommand {Caption = "_Paste", Command = cmdPaste, CommandParameter = "Contextmenu"}, 3D, "TaxManagerContextMenu", "Cells", "_Paste");
			// Disposable.Empty does nothing when disposed, so disposing the result does not undo
			// these registrations.
			return Disposable.Empty;
		}

		private static void CellCopyExecute(TaxManagerView view, string source)
		{
			// A null source is logged as "Unspecified"; the metric is disposed at the end of the
			// using block, so it spans the clipboard work.
			using (new MenuUsageMetric("{0} - Cell Copy".FormatWith(source ?? "Unspecified"), "Tax Manager"))
			{
				Clipboard.SetText(GetCurrentCellValue(view));
			}
		}

		private static void CellCutExecute(TaxManagerView view, string source)
		{
			using (new MenuUsageMetric("{0} - Cell Cut".FormatWith(source ?? "Unspecified"), "Tax Manager"))
			{
				Clipboard.SetText(GetCurrentCellValue(view));
				// The cell is cleared only after its text has been placed on the clipboard.
				SetCurrentCellValue(view,string.Empty);
			}
		}

		private static void CellPasteExecute(TaxManagerView view, string source)
		{
			using (new MenuUsageMetric("{0} - Cell Paste".FormatWith(source ?? "Unspecified"), "Tax Manager"))
			{
				SetCurrentCellValue(view, Clipboard.GetText());
			}
		}

		private static bool CanUseClipboard(TaxManagerViewModel viewModel)
		{
			return viewModel.FormsetViewModel.ActiveFormView != null;
		}

		/// <summary>
		/// Writes through the edit control when one is open or can be opened; otherwise it writes
		/// directly to the selected model cell.
		/// </summary>
		private static void SetCurrentCellValue(TaxManagerView view, string value)
		{
			if (VerifySheetAndFormsetAreNull(view.ViewModel))
				return;
			var activeSheet = view.ViewModel.FormsetViewModel.ActiveSheetView as SheetViewModel;
			if (activeSheet == null)
				return;
			if (activeSheet.ActiveEditControl == null)
			{
				// Opens an editor on the selected cell so the value goes through the normal edit
				// path; if editing cannot start, nothing is written.
				if (!activeSheet.BeginEdit(false))
					return;
			}
			// Boolean cells accept only blank text or "X" in any case: pasting "yes" is dropped,
			// while "x" or "" is written.
			if (activeSheet.ActiveEditControl?.IsBooleanModel == true && !string.IsNullOrWhiteSpace(value))
			{
				if (!string.Equals("X", value, StringComparison.InvariantCultureIgnoreCase))
					return;
			}
			if (activeSheet.ActiveEditControl != null)
			{
				activeSheet.ActiveEditControl.Text = value;
				// Committing stores the value, and BeginEdit afterwards leaves the cell in edit
				// mode.
				activeSheet.CommitEdit();
				activeSheet.BeginEdit(false);
				return;
			}
			// Reached only when BeginEdit succeeded but still produced no edit control; the value
			// is then set on the model cell and the sheet is redrawn.
			var cell = activeSheet.GetProxySelectedActiveModelCell();
			if (cell == null)
				return;
			cell.Value = value;
			activeSheet.Refresh(false);
		}

		public static string GetCurrentCellValue(TaxManagerView view)
		{
			if (VerifySheetAndFormsetAreNull(view.ViewModel))
				return string.Empty;
			// An open editor's text takes precedence over the stored value, so uncommitted typing
			// is what gets copied.
			if (view.ViewModel.FormsetViewModel.ActiveSheetView.ActiveEditControl != null)
				return Convert.ToString(view.ViewModel.FormsetViewModel.ActiveSheetView.ActiveEditControl.Text);
			var canvas = view.ViewModel.FormsetViewModel.ActiveSheetView as SheetViewModel;
			if (canvas != null)
			{
				var cell = canvas.GetProxySelectedActiveModelCell();
				// A missing value or an error value yields an empty string rather than error text.
				return cell?.Value != null && !cell.Value.IsError ? cell.Value.AsString : string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns true, meaning unusable, when any link in the chain is null or the active sheet
		/// is not a SheetViewModel.
		/// </summary>
		public static bool VerifySheetAndFormsetAreNull(TaxManagerViewModel model)
		{
			return model == null || model.FormsetViewModel == null || model.FormsetViewModel.ActiveSheetView == null || !(model.FormsetViewModel.ActiveSheetView is SheetViewModel);
		}
	}
}
