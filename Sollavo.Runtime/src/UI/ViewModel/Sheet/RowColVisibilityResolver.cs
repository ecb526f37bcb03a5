/*
 * Decides whether a sheet row or column is shown, either from cell values bound to row and column
 * indexes or from the sheet's row and column formats. At construction, bindings from the
 * presentation are resolved to runtime elements and kept per axis by index. Their backing cells
 * are watched, so any update emits RedrawRequired. HandleRowColVisibility adds or removes a single
 * binding at runtime, updating the presentation, the lookup and the watch together. A bool value
 * hides when true, the strings HIDEROW and HIDECOL hide, and errors and any other value show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using Sollavo.Core.Data;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class RowColVisibilityResolver : IRowColVisibilityResolver, IDisposable
    {
        private readonly ICalcModelAdaptor _calcModelAdaptor;
        private readonly ICellObservable<ICell> _cellRequiresRefresh;
        private readonly IDisposable _cellRequiresRefreshSubscription;
        private readonly ILayedOutCellResolver _layedOutCellResolver;
        /// <summary>
        /// Per axis, holds the runtime element whose value decides visibility for each row or
        /// column index. Inner dictionaries are created on first use through GetOrAdd.
        /// </summary>
        private readonly Dictionary<MatrixAxis, Dictionary<int, IRuntimeElement>> _visibilityElements = new Dictionary<MatrixAxis, Dictionary<int, IRuntimeElement>>();
        private readonly ISheetPresentation _sheetPresentation;
        /// <summary>
        /// Signals only that some watched cell changed, with no detail about which row or column.
        /// </summary>
        private readonly Subject<UnusedType> _redrawRequired = new Subject<UnusedType>();
        private bool _disposed;

        public RowColVisibilityResolver(ISheetPresentation sheetPresentation, ICalcModelAdaptor calcModelAdaptor,
            ILayedOutCellResolver layedOutCellResolver)
        {
            _sheetPresentation = sheetPresentation;
            _calcModelAdaptor = calcModelAdaptor;
            _layedOutCellResolver = layedOutCellResolver;
            _cellRequiresRefresh = calcModelAdaptor.CreateCellObservable();
            _cellRequiresRefreshSubscription = _cellRequiresRefresh.Subscribe(SetRefreshRequiredBecauseOfUpdate);

            // Watching starts only after the subscription is in place, so updates to these first
            // bindings reach SetRefreshRequiredBecauseOfUpdate.
            BindAndWatchElements(_sheetPresentation.RowColBindings);
        }

        public IObservable<UnusedType> RedrawRequired => _redrawRequired;

        public bool GetIsVisible(MatrixAxis axis, int index)
        {
            return TestVisibility(GetValue(axis, index));
        }

        public bool GetIsVisible(MatrixAxis axis, int index, int record)
        {
            var value = GetValue(axis, index);
            // For a table value, the element at (record, 1) decides. A non-table value applies to
            // every record.
            var rtValue = value.IsTable ? value.AsTable.GetElement(record, 1).Value : value;
            return TestVisibility(rtValue);
        }

        private RuntimeValue GetValue(MatrixAxis axis, int index)
        {
            var values = _visibilityElements.GetOrAdd(axis, () => new Dictionary<int, IRuntimeElement>());
            var maybeRtElement = values.TryFind(index);
            // An unbound index uses the format's Hidden flag, which TestVisibility inverts: Hidden
            // true gives false, not visible. With no presentation or no format list the value is
            // false, so the row or column shows.
            if (!maybeRtElement.IsSuccess)
            {
                //Values may not exist. Check if there is a value in the format and use it. Otherwise default to visible
                if (_sheetPresentation == null)
                    return false;

                if (axis == MatrixAxis.Row)
                    return _sheetPresentation.RowFormats?.GetFormat(index).Hidden ?? false;

                return _sheetPresentation.ColFormats?.GetFormat(index).Hidden ?? false;
            }

            return maybeRtElement.Value.Value;
        }

        private bool TestVisibility(RuntimeValue rtValue)
        {
            if (rtValue.IsError)
                return true;

            if (rtValue.IsBool)
                return !rtValue.AsBool;

            // The string match is exact and case-sensitive, so "hiderow" leaves the row visible.
            switch (rtValue.AsString)
            {
                case "HIDEROW":
                case "HIDECOL":
                    return false;
                default: return true;
            }
        }

        public void HandleRowColVisibility(IUniformId uniformId, MatrixAxis matrixAxis, BindingAction action)
        {
            //we need to map the uniformId to the cell pos, and have them or their range limit ids already as binding names.
            var firstCell = _layedOutCellResolver.FindCellsByBoundId(uniformId).FirstOrDefault() as LayedOutMatrixCell;

            if (firstCell == null)
                return;

            var id = firstCell.ResolvedBindingId;

            switch (action)
            {
                case BindingAction.Add:
                    var topLeft = firstCell.Range.UpperLeftCell;
                    // The index is the top row or left column of the cell's range, so a cell
                    // spanning several rows binds only its first row.
                    var val = matrixAxis == MatrixAxis.Row ? topLeft.Row : topLeft.Column;

                    var bindingData = new RowColVisibilityBinding(matrixAxis, val, id);
                    _sheetPresentation.AddRowColVisibilityBinding(bindingData);

                    BindAndWatchElement(bindingData);
                    return;
                case BindingAction.Remove:
                    UnWatchElement(id);
                    // The binding Add made, by the same top-left row or column, leaves the
                    // presentation and the lookup, so the format decides again.
                    var upperLeft = firstCell.Range.UpperLeftCell;
                    var removed = new RowColVisibilityBinding(matrixAxis, matrixAxis == MatrixAxis.Row ? upperLeft.Row : upperLeft.Column, id);
                    _sheetPresentation.RemoveRowColVisibilityBinding(removed);
                    _visibilityElements.GetOrAdd(matrixAxis, () => new Dictionary<int, IRuntimeElement>()).Remove(removed.Index);
                    return;
            }
        }

        #region Dispose

        /// <summary>
        /// Frees cell element handles before .NET calls Finalize
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        ~RowColVisibilityResolver()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // The finalizer path only sets _disposed. The watches, the subscription and the lookup
            // are released only through an explicit Dispose.
            if (_disposed)
                return;

            if (disposing)
            {
                _cellRequiresRefresh.StopWatchingAll();
                _cellRequiresRefreshSubscription.Dispose();
                _visibilityElements.Values.ForEach(d => d.Clear());
                _visibilityElements.Clear();
            }

            _disposed = true;
        }

        #endregion

        private IUniformId BindElement(RowColVisibilityBinding bindingData)
        {
            var uniformId = _calcModelAdaptor.ResolveBackingCell(bindingData.BindingPath, out var element);

            // When the path does not resolve, nothing is stored and the null id is dropped before
            // watching. A later binding for the same axis and index replaces the earlier element.
            if(uniformId != null)
                _visibilityElements.GetOrAdd(bindingData.Axis, () => new Dictionary<int, IRuntimeElement>())[bindingData.Index] = element;

            return uniformId;
        }

        private void BindAndWatchElement(RowColVisibilityBinding bindingData)
        {
            BindAndWatchElements(EnumerableEx.Return(bindingData));
        }

        private void BindAndWatchElements(IEnumerable<RowColVisibilityBinding> bindingData)
        {
            _cellRequiresRefresh.StartWatching(
                bindingData.Select(BindElement).WhereNotNull());
        }

        private void UnWatchElement(IUniformId id)
        {
            _cellRequiresRefresh.StopWatching(EnumerableEx.Return(id));
        }

        private void SetRefreshRequiredBecauseOfUpdate(ICell cell)
        {
            // Any update to a watched cell produces one redraw signal.
            _redrawRequired.OnNext(UnusedType.Value);
        }
    }
}
