using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    /// <summary>
    /// A small class responsible for navigating the user to the start cell of each worksheet
    /// </summary>
    public class IfStartCellProcessor : IIfStartCellProcessor
    {
        private readonly IIfFormsetViewModel _formsetViewModel;
        private bool _disposed;
        /// <summary>
        /// One entry per form and sheet index. A present key means the first-visit handling already
        /// ran, so a sheet that is shown again keeps whatever cell is active.
        /// </summary>
        private readonly Dictionary<Tuple<FormKey, int>, bool> _startCellActivated = new Dictionary<Tuple<FormKey, int>, bool>();
        private readonly System.Reactive.Disposables.CompositeDisposable _tokens = new System.Reactive.Disposables.CompositeDisposable();

        public IfStartCellProcessor(IIfFormsetViewModel formsetViewModel)
        {
            _formsetViewModel = formsetViewModel;
            _tokens.Add(formsetViewModel.ActiveSheetViewChanged.Subscribe(StartCellController));
            // This runs when _tokens is disposed, so the visited-sheet record is cleared together
            // with the subscription.
            _tokens.Add(System.Reactive.Disposables.Disposable.Create(StartCellCleanUp));
        }

        private void StartCellCleanUp()
        {
            _startCellActivated.Clear();
        }

        private void StartCellController(IIfSheetViewModel svm)
        {
            // Need to subscribe to the active sheet view changed event to detect when a sheet view is changed and only process the first time we see that sheet view
            if (svm == null) return;

            svm.StartCellProcessor = this;

            var sheetIndex = svm.SheetLayout.Sheet.Index;

            Tuple<FormKey, int> t = Tuple.Create(svm.FormView.FormKey, sheetIndex);

            // The sheet is marked even when it already had an active cell, so it is never jumped
            // to its start cell on a later visit.
            if (!_startCellActivated.ContainsKey(t))
            {
                var cell = svm.ActiveCellView.Cell;

                // An active cell that already exists is left alone. Only a sheet with no active
                // cell is moved.
                if (cell == null)
                {
                    GotoStartCell(sheetIndex);
                }

                _startCellActivated[t] = true;
            }
        }

        private void GotoStartCell(int sheetIndex)
        {
            // This uses the formset's active sheet rather than the one passed to the subscriber,
            // so sheetIndex must belong to it.
            var sheet = _formsetViewModel.ActiveSheetView;
            //First, find the start cell...
            var cellByName = _formsetViewModel.ActiveFormView.Form.GetCellByName($"StartCell{sheetIndex}");
            // ReSharper disable once SuspiciousTypeConversion.Global
            ILayedOutCell startCell = null;
            if (cellByName != null)
            {
                startCell = cellByName.GetLayOutCell(sheet);
            }

            // if no startcell was found or if the start cell is locked then skip to the next unlocked cell
            if (startCell?.CellPresentation.LockState != CellPresentationLockState.Unlocked)
            {
                // A missing start cell also lands here, because null is never equal to Unlocked. If no
                // visible cell is open, a locked named start cell is still used.
                var fallbackStartCell = sheet.SheetLayout.VisibleCells.FirstOrDefault(c => c.CellPresentation.LockState == CellPresentationLockState.Unlocked);
                if (fallbackStartCell != null)
                    startCell = fallbackStartCell;
            }

            // found a good cell..go!
            if (startCell != null)
            {
                sheet.SetActiveCellView(startCell.SheetUniqueId, false, false);
            }
        }

        private void Dispose(bool dispose)
        {
            // Repeated calls do nothing after the first.
            if (_disposed) return;
            _disposed = true;

            _tokens.Dispose();

            if (dispose)
            {
                GC.SuppressFinalize(this);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Navigate to the default start cell with no evaluations.
        /// </summary>
        public void GotoStartCell()
        {
            if (_formsetViewModel.ActiveSheetView == null) return;
            var sheetIndex = _formsetViewModel.ActiveSheetView.SheetLayout.Sheet.Index;
            GotoStartCell(sheetIndex);
            // Marked here so that a later sheet-change notification for this sheet does not move
            // the cursor again.
            _startCellActivated[Tuple.Create(_formsetViewModel.ActiveFormView.FormKey, sheetIndex)] = true;
        }
    }
}
