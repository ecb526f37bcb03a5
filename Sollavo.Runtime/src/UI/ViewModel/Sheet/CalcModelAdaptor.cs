/*
 * Adapts a sheet's calculation model for the sheet view model. It resolves uniform ids to cells,
 * following indirect references and table rows, and forwards formatting, macro, naming and debug
 * calls to the sheet's form or formset. The constructor subscribes to the formset's Recalculated
 * stream, and each notification is re-raised as a payload-free signal on this adaptor's own
 * Recalculated observable until disposal. Recalculate runs either a plain formset update or, when
 * dormant calcs are enabled and SetupDormantActivation parsed a type, a one-off dormant run; the
 * dormant type then resets to None.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Gibraltar.Agent;
using Prism.Events;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class CalcModelAdaptor : ICalcModelAdaptor, IDisposable
    {
        private readonly ISheet _sheet;
        /// <summary>
        /// Set by SetupDormantActivation and used once by Recalculate, which resets it to None
        /// after the dormant run.
        /// </summary>
        private DormantType _dormantType;
        private IEventAggregator _eventAggregator;
        private bool _disposed;
        /// <summary>
        /// Fed by FormsetRecalculated and completed on dispose; exposed only as an observable
        /// through Recalculated.
        /// </summary>
        private readonly ISubject<UnusedType> _recalculated = new Subject<UnusedType>();
        /// <summary>
        /// Subscription to the formset's Recalculated stream; disposed and cleared in
        /// Dispose(bool), so no further signals are forwarded.
        /// </summary>
        private IDisposable _recalcToken;

        public CalcModelAdaptor(ISheet sheet, IEventAggregator eventAggregator)
        {
            _sheet = sheet;
            _recalcToken = sheet.Formset.Recalculated.Subscribe(FormsetRecalculated);
            _dormantType = DormantType.None;
            _eventAggregator = eventAggregator;
        }

        public IUniformId ResolveBackingCell(IUniformId cellId, out ICell cell)
        {
            return ResolveBackingCell(_sheet, cellId, out cell);
        }

        public IUniformId CreateBackingCell(IUniformId cellId, out ICell cell)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the backing cell itself, or, for a positive record on a table-valued cell, the
        /// element at that row in column 1. For example, record 3 on a 5-row table gives
        /// GetElement(3, 1), while record 6 gives null.
        /// </summary>
        public IRuntimeElement ResolveEffectiveElement(IUniformId cellId, int record, out bool isSubCellElement)
        {
            ICell innerCell;
            var backingCell = ResolveBackingCell(cellId, out innerCell);
            if (backingCell == null)
            {
                isSubCellElement = false;
                return null;
            }

            if (record > 0 && innerCell.Value.IsTable)
            {
                var table = innerCell.Value.AsTable;
                // A row past the end yields null but still reports isSubCellElement true, unlike
                // the unresolved-cell case, which reports false.
                if (record > table.NumRows)
                {
                    // this particular type of reference allows a dynamically sized table to be sorted incorrectly
                    // because the cell records falloff the end of the table.
                    isSubCellElement = true;
                    return null;
                }
                else
                {
                    isSubCellElement = true;
                    return table.GetElement(record, 1);
                }
            }

            isSubCellElement = false;
            return innerCell;
        }

        public IRuntimeElement ResolveEffectiveElement(IRuntimeElement element)
        {
            return CalcModelAdapterHelper.ResolveEffectiveElementDefaultImpl(this, element);
        }

        /// <summary>
        /// Unlike ResolveBackingCell, only a direct ICell match counts and indirect references are
        /// not followed; a null id or a non-cell result gives null for both outputs.
        /// </summary>
        public IUniformId ResolveActiveModelCell(IUniformId cellId, out ICell cell)
        {
            cell = null;
            if (cellId != null)
            {
                if (_sheet.ResolveId(cellId) is ICell activeModelCell)
                {
                    cell = activeModelCell;
                }
            }

            if (cell != null)
            {
                return cell.UniformId;
            }
            return null;
        }

        public bool IsArrayReferenceInBounds(IRuntimeElement element)
        {
            return CalcModelAdapterHelper.IsArrayReferenceInBounds(this, element);
        }

        /// <summary>
        /// Returns null when the formset's reference resolver cannot map the reference;
        /// resolveMatrixRangeToFirstCell is passed straight through.
        /// </summary>
        public IUniformId ResolveActiveModelCellId(IReference reference, bool resolveMatrixRangeToFirstCell)
        {
            if (_sheet.Form.Formset.ReferenceResolver.TryResolveToCellUniformId(reference, out var cellId, resolveMatrixRangeToFirstCell))
                return cellId;

            return null;
        }

        public FormattedValue GetCellValueAsText(ValueFormat format, IValueFormattingServices formattingServices, Variant value)
        {
            // A null Variant gives FormattedValue.Empty without calling the formatting services.
            return value == null ? FormattedValue.Empty : formattingServices.FormatValue(format, value);
        }

        public string GetFormName(IUniformId id)
        {
            // Takes the form key from the sheet's non-relative form of the id when one is
            // produced, otherwise from the id as given.
            var relativeId = ResolveRelativeId(id);
            return relativeId == null ? id.GetFormKey().Name : relativeId.GetFormKey().Name;
        }

        public ICellObservable<ICell> CreateCellObservable()
        {
            return _sheet.Form.Formset.CreateCellObservable();
        }

        public void FireMacro(IUniformId targetId)
        {
            _sheet.Form.Formset.FireMacro(targetId);
        }

        public void Recalculate()
        {
            // The dormant path needs both the formset setting and a parsed type; progress events
            // are published only for EducationExpenseOpt.
            if (_sheet.Form.Formset.MakeCalcsDormant && _dormantType != DormantType.None)
            {
                DormantCalcRecalculate(publishEvents: _dormantType == DormantType.EducationExpenseOpt);

                // Reset so the next call does a plain update unless SetupDormantActivation runs
                // again.
                _dormantType = DormantType.None;
            }
            else
            {
                _sheet.Form.Formset.Update();
            }
        }

        private void DormantCalcRecalculate(bool publishEvents = false)
        {
            // Subscribers to the published event may attach a DisposableProgress; if none does,
            // Disposable.Empty lets the using block below run the same way.
            var progressArgs = new DormantCalculationProgressEventArgs {DormantNodeType = _dormantType};
            if (publishEvents)
            {
                _eventAggregator.GetEvent<DormantCalculationProgressEvent>().Publish(progressArgs);
            }
            if (progressArgs.DisposableProgress == null)
            {
                progressArgs.DisposableProgress = Disposable.Empty;
            }
            // The update runs inside both scopes; the activator is disposed first and the progress
            // scope last.
            using (progressArgs.DisposableProgress)
            using (new ParticipantActivator(_dormantType, _sheet.Form.Formset))
            {
                _sheet.Form.Formset.Update();
            }
        }

        public void SetGlobalName(string identifier, IUniformId uniformId)
        {
            _sheet.Form.DefineName(identifier, uniformId);
        }

        public IObservable<UnusedType> Recalculated => _recalculated;

        public void SetupDormantActivation(string dormantTypeStr)
        {
            // Does nothing when dormant calcs are off, leaving the current type untouched.
            if (!_sheet.Form.Formset.MakeCalcsDormant) return;

            // Parsing ignores case; on failure TryParse sets _dormantType to the enum's zero
            // value, and an error is logged.
            if (!Enum.TryParse(dormantTypeStr, true, out _dormantType))
            {
                Log.Error("DormantCalcActivator", "ActivateNodes", "Unable to activate nodes of type {0}.".FormatWith(dormantTypeStr));
            }
        }

        public void SendDebugCommand(string cmd, Core.Layout.ViewPosId activeViewPosition, ICell selectedActiveModelCell)
        {
            _sheet.Formset.SendDebugCommand(cmd, activeViewPosition, selectedActiveModelCell);
        }

        public IUniformId ResolveRelativeId(IUniformId id)
        {
            return _sheet.MakeNonRelative(id);
        }

        private void FormsetRecalculated(RecalculatedEventArgs unused)
        {
            // The event arguments are dropped; subscribers only learn that a recalculation
            // happened.
            _recalculated.OnNext(default(UnusedType));
        }

        /// <summary>
        /// Resolves the id on the sheet. If the result is not a cell but carries an indirect
        /// reference, its target id is resolved through the formset instead. Returns the cell's
        /// uniform id when the cell implements IHasUniformId, otherwise null.
        /// </summary>
        private static IUniformId ResolveBackingCell(ISheet sheet, IUniformId cellId, out ICell cell)
        {
            if (sheet == null) 
                throw new NotImplementedException();

            if (cellId == null)
            {
                cell = null;
                return null;
            }

            var resolvedRef = sheet.ResolveId(cellId);
            cell = resolvedRef as ICell;
            if (cell == null)
            {
                var cellIfc = resolvedRef as IHasIndirectReference;
                if (cellIfc != null)
                {
                    cell = sheet.Formset.ResolveId(cellIfc.IndirectReference.ReferenceUniformId) as ICell;
                }
            }

            return (cell as IHasUniformId)?.UniformId;
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Completes the Recalculated stream and drops the formset subscription on the first call
        /// only; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _recalculated.OnCompleted();
                    if (_recalcToken != null) _recalcToken.Dispose();
                    _recalcToken = null;
                }

                _disposed = true;
            }
        }
    }
}
