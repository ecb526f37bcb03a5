/*
 * Adds record navigation over detail records to a sheet view model, driven by the row of the form
 * table "arrVCRToolbar" whose arrVCRSheet column names this sheet. That row names the cells
 * holding the current record number, the total and start numbers, and the add, delete, find and
 * sort arrays. Reading RecordNumber reads those cells. Writing it sets every one of them, moves
 * the selection onto the record's row or column inside the expanded sections, commits the edit and
 * recalculates. The navigation, add, delete, find and sort commands edit those table cells and
 * then recalculate, while events let subscribers cancel a delete, choose a sort column or learn
 * that a find wrapped. The toolbar row is only looked up after the first recalculation, so the
 * sheet reports itself as not record-based until then; that first recalculation also starts the
 * proforma watermark watches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Standard;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UI.Views.Interactivity;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Application
{
    /// <summary>
    /// Represents the Application <see cref="ISheetViewModel"/> which allows for
    /// custom application behaviors such as VCR functionality.
    /// </summary>
    public class AppSheetViewModel<
        TFormsetViewModel,
        TFormViewModel,
        TSheetViewModel
    > : HierarchicalSheetViewModel<
        TFormsetViewModel,
        TFormViewModel,
        TSheetViewModel
    >
        where TFormsetViewModel : IFormsetViewModel<
            TFormsetViewModel,
            TFormViewModel,
            TSheetViewModel
        >
        where TFormViewModel : IFormViewModel<
            TFormsetViewModel,
            TFormViewModel,
            TSheetViewModel
        >
        where TSheetViewModel : class, ISheetViewModel<
            TFormsetViewModel,
            TFormViewModel,
            TSheetViewModel
        >
    {
        #region Externally Visible Events

        /// <summary>
        /// Raised once a detail record has been confirmed for deletion but before the deletion
        /// occurs, giving any subscribers the opportunity to prevent the deletion.
        /// </summary>
        public event EventHandler<CancelEventArgs> DeletingRecordFromDetail =
            (a, b) => { };

        /// <summary>
        /// Raised once a Find all pass has completed without determining a next match.
        /// </summary>
        public event EventHandler<EventArgs<bool>> NoMatchesFound = (a, b) => { };

        /// <summary>
        /// Raised when the SortRecords command has been invoked, giving any subscribers
        /// the opportunity to cancel the command and to determine which column to sort on.
        /// </summary>
        public event EventHandler<SortingRecordsEventArgs> SortingRecords =
            (a, b) => { };

        /// <summary>
        /// Raised with a record number that is to be written into the record-number cells of the
        /// Input configuration, whichever sheet this is.
        /// </summary>
        public event EventHandler<EventArgs<int>> ForceUpdateRecordNumber =
            (a, b) => { };

        #endregion // Externally Visible Events

        #region Private Fields

        /// <summary>
        /// The handler disposes its own subscription, so its body is meant to run for the first
        /// recalculation only.
        /// </summary>
        private IDisposable recalcToken = null; // until formset has loaded we can't set the record number.
        /// <summary>
        /// Stays false until the first recalculation. Until then VCRTableIndex returns
        /// int.MinValue, IsRecordBased is false, and every toolbar lookup falls back to its
        /// default.
        /// </summary>
        private bool IsCalculated = false;
        /// <summary>
        /// Subscription that re-queries the four navigation commands after each recalculation; it
        /// is disposed in Dispose.
        /// </summary>
        readonly IDisposable _updateCommandsToken = null;
        /// <summary>
        /// True only while the ForceUpdateRecordNumber handler runs. It makes VCRTableIndex also
        /// match a toolbar row named "Input" and skip its cache.
        /// </summary>
        private bool _forceSetRecordNumber = false;

        /// <summary>
        /// Unpersisted form metadata flag. A details sheet sets it when the selection changes its
        /// record number without a recalculation. An input sheet clears it on each recalculation
        /// and checks it on activation to decide whether to recalculate.
        /// </summary>
        private static readonly MetadataKey RefreshInputSheet =
            new MetadataKey
            {
                Name = "AppSheetViewModel.RefreshInputSheet",
                PersistValue = false,
                IntrinsicType = typeof (bool)
            };

        /// <summary>
        /// Sentinel meaning no usable record; it is shared by GetValidRecordNumber, _firstResultRow
        /// and _lastRecordNumber.
        /// </summary>
        private const int _invalidRecordNumber = -1;
        /// <summary>
        /// int.MinValue means not looked up yet, 0 means no matching toolbar row, and a positive
        /// value is the 1-based toolbar row for this sheet.
        /// </summary>
        private int _vcrTableIndex = int.MinValue;
        /// <summary>
        /// int.MinValue means arrVCRRowOffset has not been parsed yet; see VCRRowOffset.
        /// </summary>
        private int _rowOffset = int.MinValue;
        /// <summary>
        /// A negative value makes FirstRecord re-read arrVCRStartNum. The first recalculation
        /// resets it to -1, so a value read before the toolbar existed is discarded.
        /// </summary>
        private int _firstRecord = int.MinValue;
        /// <summary>
        /// True when the next Find starts a new pass. A new search string, any record-number
        /// change, a delete or a wrapped find sets it back to true.
        /// </summary>
        private bool _firstSearch = true;
        /// <summary>
        /// Record reached by the first match of the current find pass; landing on it again means
        /// the search has wrapped round.
        /// </summary>
        private int _firstResultRow = _invalidRecordNumber;
        /// <summary>
        /// Ensures SyncronizeRecordNumbers does its work at most once per instance.
        /// </summary>
        private bool _recordNumberHasBeenSynchronized;
        private string _searchString;
        /// <summary>
        /// Record number captured on deactivation. On reactivation a different current number
        /// triggers a recalculation.
        /// </summary>
        private int _lastRecordNumber = _invalidRecordNumber;
        /// <summary>
        /// Set while ReflectRecordNumberInUI changes the selection, so
        /// SetRecordNumberBasedOnUISelection does not turn that selection back into a record
        /// number.
        /// </summary>
        private bool _internalSelection = false;
        /// <summary>
        /// Lazily built array of resolved record-number cells; see RecordNumberCells.
        /// </summary>
        private ICell[] _recordNumberCells;
        /// <summary>
        /// Watches the proforma watermark client cells; any change sets _watermarkRefreshNeeded.
        /// </summary>
        private IDisposable _watermarkChangesSubsription = null;
        /// <summary>
        /// Recalculation subscription that regenerates watermarks when _watermarkRefreshNeeded is
        /// set.
        /// </summary>
        private IDisposable _watermarkCalculatedSubscription = null;
        /// <summary>
        /// Set by watermark cell changes and cleared once the next recalculation has regenerated
        /// and refreshed the watermark.
        /// </summary>
        private bool _watermarkRefreshNeeded = false;

        #endregion // Private Fields

        #region Construction Functions

        /// <summary>
        /// Uses a ClientAppSheetUiEventHandler when the caller supplies no UI event handler.
        /// </summary>
        protected AppSheetViewModel(
            TFormViewModel parent,
            ISheetViewInfo viewInfo,
            INavigableByUniformId viewContext,
            ISheetPresentation presentation,
            ICalcModelAdaptor calcModelAdaptor,
            ISheetViewModelServices sheetViewModelServices,
            Func<object> controlTemplateFactory)
            : this(parent, viewInfo, viewContext, presentation, calcModelAdaptor, sheetViewModelServices, controlTemplateFactory, new ClientAppSheetUiEventHandler())
        {
        }

        protected AppSheetViewModel(
            TFormViewModel parent,
            ISheetViewInfo viewInfo,
            INavigableByUniformId viewContext,
            ISheetPresentation presentation,
            ICalcModelAdaptor calcModelAdaptor,
            ISheetViewModelServices sheetViewModelServices,
            Func<object> controlTemplateFactory,
            SheetUiEventHandlerBase<SheetViewModel> sheetUiEventHandler)
            : base(
                parent, viewInfo, viewContext, presentation, calcModelAdaptor,
                sheetViewModelServices, parent.ViewManager.WatermarkProvider, controlTemplateFactory)
        {
            // OnSelectionChanged and VCRTableIndex both check FormsetViewModel, so it is assigned
            // before either can run.
            FormsetViewModel = parent.FormsetView;

            SheetUiEventHandler = sheetUiEventHandler;

            // The commands must exist before anything raises CanExecuteChanged on them.
            // SetRecordNumber, RefreshCommands and SearchString all dereference them.
            PrepareCommands();

            // IsCalculated is still false here, so IsRecordBased is false and only the base
            // selection handling runs.
            OnSelectionChanged();

            Activated += AppSheetViewModel_Activated;

            // For each expandable section bound to an array, the bound table is resolved and
            // notified as changed in every cell, so anything presenting it refreshes from current
            // data.
            if (presentation.ExpandableSections.Count > 0)
            {
                foreach (ISheetSection section in presentation.ExpandableSections.Items)
                {
                    IUniformId bindings = section.BoundArray;
                    if (bindings == null)
                    {
                        // A section without a bound array has nothing to notify.
                        continue;
                    }

                    TableAdapter table = null;
                    object segment = bindings.Segment.Value;
                    if (segment is MatrixPos)
                    {
                        MatrixPos pos = (MatrixPos)segment;
                        // A matrix-position segment is evaluated as text relative to its parent
                        // segment. Results that are null or not a cell-data array are skipped.
                        Variant cellVariant = Evaluate(pos.ToString(), bindings.Parent.Segment);
                        if (cellVariant == null || !cellVariant.IsCellDataArray())
                        {
                            continue;
                        }

                        // Tables that are not a TableAdapter come back as null and are skipped
                        // below.
                        table = RuntimeValue.Create(cellVariant.ActualValue<ICellDataArray>()).AsTable
                            as TableAdapter;
                    }
                    else if (segment is string)
                    {
                        // A string segment is taken as a cell name on this form; only cells whose
                        // value is a table are used.
                        ICell cell = Form.GetCellByName((string) segment);
                        if (cell != null && cell.Value.IsTable)
                        {
                            table = cell.Value.AsTable as TableAdapter;
                        }
                    }

                    if (table != null)
                    {
                        // MatrixPos.AnyCell reports a change to the whole table rather than to a
                        // single cell.
                        table.Inner.NotifyChanged(MatrixPos.AnyCell);
                    }
                }
            }

            // On the first recalculation, _firstRecord is reset so FirstRecord reads the computed
            // start number. IsCalculated is set so VCRTableIndex can resolve, IsRecordBased
            // listeners are told to re-read, and watermark watching starts.
            this.recalcToken = CalcModelAdaptor.Recalculated.Subscribe(_ =>
            {
                if (!IsCalculated)
                {
                    this._firstRecord = _invalidRecordNumber;
                }

                IsCalculated = true;
                this.recalcToken.Dispose();
                ViewModelHelpers.Notify(PropertyChangedEvent, this, "IsRecordBased");

                StartWatchingForProformaWatermarkChanges();
            });

            // Input sheets clear the refresh flag on every recalculation, so activation only
            // recalculates again if a details sheet sets the flag afterwards.
            if (this.IsInputSheet())
            {
                this.CalcModelAdaptor.Recalculated.Subscribe(_ =>
                {
                    ((IHasMetadata) Form).Metadata[RefreshInputSheet] = false;
                });
            }

            // Raising ForceUpdateRecordNumber writes its number into the record-number cells, with
            // no UI sync and no recalculation. The finally block clears the forcing flag even if
            // the write throws. If RecordNumberCells was already cached, those cached cells are
            // the ones written.
            ForceUpdateRecordNumber += (s, e) =>
            {
                try
                {
                    _forceSetRecordNumber = true;
                    bool valueChanged = false;
                    SetRecordNuber(e.Data, out valueChanged);
                }
                finally
                {
                    _forceSetRecordNumber = false;
                }
            };

            // The navigation commands' CanExecute depends on computed TotalRecords and
            // RecordNumber, so they are re-queried after each recalculation.
            this._updateCommandsToken = this.CalcModelAdaptor.Recalculated.Subscribe((_) =>
            {
                RefreshCommands();
            });
        }

        /// <summary>
        /// Clamps the record number to the rows present in the section array after adds or deletes
        /// made elsewhere, then re-selects the record. Example: RecordNumber 5 with three rows
        /// becomes 3. It recalculates when the number differs from the one remembered at
        /// deactivation, or when an input sheet has been flagged by a details sheet.
        /// </summary>
        void AppSheetViewModel_Activated(object sender, EventArgs e)
        {
            if (!IsRecordBased)
            {
                return;
            }

            // In the event of an extra add or delete we need to retrieve the correct Record Number.

            int updatedRecordNumber = GetValidRecordNumber(this.RecordNumber);
            // -1 covers a record number below 1 and a section array with no rows.
            if (updatedRecordNumber == _invalidRecordNumber)
            {
                // In the event of an empty detail-record sheet we just need to leave the RecordNumber as-is.
                return;
            }

            if (updatedRecordNumber != this.RecordNumber)
            {
                // Cancelling first discards any pending edit instead of letting the setter's
                // CommitEdit write it into the record being left.
                this.CancelEdit();
                this.RecordNumber = updatedRecordNumber;
            }

            // Runs even when the number did not change, so the selection is back on the current
            // record after activation.
            ReflectRecordNumberInUI(updatedRecordNumber);

            if ((_lastRecordNumber != _invalidRecordNumber && _lastRecordNumber != this.RecordNumber) || 
                (IsInputSheet() && ((IHasMetadata) Form).Metadata.GetValueOrDefault(RefreshInputSheet, false).AsBool))
            {
                Recalculate();

                if (this.ActiveEditControl != null)
                {
                    this.ActiveEditControl.RefreshValue();
                }
            }
        }

        /// <summary>
        /// Copies the value of the record-number cell named "IndexNum" into every other
        /// record-number cell that differs, and recalculates only if something was written.
        /// </summary>
        private void SyncronizeRecordNumbers()
        {
            if (!IsRecordBased || _recordNumberHasBeenSynchronized)
            {
                return;
            }

            // Set before any cell is written. Recalculate can read RecordNumber again, and that
            // getter calls back into this method.
            _recordNumberHasBeenSynchronized = true;

            IEnumerable<ICell> recordNumberCells = RecordNumberCells;

            if (recordNumberCells == null)
            {
                return;
            }

            // Without an "IndexNum" cell nothing is synced, and the flag stays set so the search
            // is not repeated.
            ICell indexCell = recordNumberCells.FirstOrDefault(c => c.GetCellName() == "IndexNum");

            if (indexCell == null)
            {
                return;
            }

            var changed = false;
            foreach (var cell in recordNumberCells.Where(c => !c.Value.Equals(indexCell.Value)))
            {
                changed = true;
                cell.Value = indexCell.Value;
            }

            if (!changed)
            {
                return;
            }

            Recalculate();
        }

        /// <summary>
        /// Provides a valid record number base on the active array's current row association
        /// data.
        /// </summary>
        /// <param name="recordNumber">The original Record Number which is out of bounds.</param>
        /// <returns>A valid Record Number for the current active array, otherwise -1.</returns>
        private int GetValidRecordNumber(int recordNumber)
        {
            // Example: with four section rows, 2 stays 2, 7 becomes 4, and 0 or a negative number
            // gives -1.
            if (recordNumber < 1)
            {
                return _invalidRecordNumber;
            }

            IRowAssociations associations = GetRowAssociations();

            if (associations == null || associations.NumRows == 0)
            {
                // Nothing valid on the detail sheet so we are on a record-based page.
                return _invalidRecordNumber;
            }

            if (recordNumber <= associations.NumRows)
            {
                return recordNumber;
            }

            return associations.NumRows;
        }

        /// <summary>
        /// Returns null when arrVCRArray names no cell, the cell is missing or unset, or its value
        /// is not a table.
        /// </summary>
        private IRowAssociations GetRowAssociations()
        {
            string arrayName = GetSectionArrayName();
            if (string.IsNullOrEmpty(arrayName))
            {
                return null;
            }

            ICell cell = Form.GetCellByName(arrayName);

            if (cell == null || !cell.Value.IsSet || !cell.Value.IsTable)
            {
                return null;
            }

            return cell.Value.CellDataArray().RowAssociations;
        }

        /// <summary>
        /// To be overriden by any consumers wishing to perform the given operations
        /// </summary>
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();

            if (IsRecordBased &&
                FormsetViewModel != null &&
                DetailViewType == DetailViewType.Record)
            {
                SetRecordNumberBasedOnUISelection();
            }
        }

        /// <summary>
        /// Returns a light MatrixCellPresentation together with a factory that builds the real
        /// presentation from SpreadsheetCells on demand.
        /// </summary>
        protected override ICellPresentation GetTrampolineCellPresentation(MatrixPos pos)
        {
            return new MatrixCellPresentationWithTrampoline(
                () => this.CreateRealMatrixCellPresentation(pos),
                new MatrixCellPresentation(this.Presentation, pos));
        }

        private IMatrixCellPresentation CreateRealMatrixCellPresentation(MatrixPos pos)
        {
            return this.Presentation.SpreadsheetCells.GetItem(pos, true);
        }

        #endregion // Construction Functions

        #region Viewmodel-bound Properties

        /// <summary>
        /// Page deletion is never offered by this view model.
        /// </summary>
        public bool CanDeletePage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A command for marching to the first detail record.
        /// </summary>
        public DelegateCommand<object> FirstRecordCommand { get; private set; }
        /// <summary>
        /// A command for stepping backward one detail record.
        /// </summary>
        public DelegateCommand<object> PreviousRecordCommand { get; private set; }
        /// <summary>
        /// A command for stepping forward one detail record.
        /// </summary>
        public DelegateCommand<object> NextRecordCommand { get; private set; }
        /// <summary>
        /// A command for marching to the last detail record.
        /// </summary>
        public DelegateCommand<object> LastRecordCommand { get; private set; }
        /// <summary>
        /// A command for inserting a detail record at the Record Number and adjsing the
        /// remaning detail records accordingly.
        /// </summary>
        public ICommand AddRecordCommand { get; private set; }
        /// <summary>
        /// A command for removing the detail record at the Record Number and adjusting
        /// the remaining detail records accordingly.
        /// </summary>
        public ICommand DeleteRecordCommand { get; private set; }
        /// <summary>
        /// A command for initiating the sorting of the detail records.
        /// </summary>
        public ICommand SortRecordsCommand { get; private set; }
        /// <summary>
        /// A command for initiating a find operation in the app sheet.
        /// </summary>
        public DelegateCommand<object> FindCommand { get; private set; }

        #endregion //Viewmodel-bound Properties

        #region Properties

        public IForm Form
        {
            get { return this.FormView.Form; }
        }

        /// <summary>
        /// True only after the toolbar row for this sheet has been found, which cannot happen
        /// before the first recalculation.
        /// </summary>
        public override bool IsRecordBased
        {
            get { return VCRTableIndex > 0; }
        }

        /// <summary>
        /// Yields one range per expanded section that holds records; sections with zero records
        /// times stride are skipped. A vertical section starts at its RealStart row in the sheet's
        /// first column, and a horizontal one at its RealStart column in the first row. Both are
        /// sized by the sheet limit and totalRecords. Example: 3 records with stride 2 span 6 rows
        /// or columns.
        /// </summary>
        public override IEnumerable<MatrixRange> ExpandedSectionRanges
        {
            get
            {
                var sections = ExpandedSections.OfType<SheetDimensionAdapter.SectionData>();
                MatrixRange sheetRange = Presentation.SpreadsheetCells.Range;

                foreach (SheetDimensionAdapter.SectionData section in sections)
                {
                    var totalRecords = section.NumRecords * section.Stride;
                    if (totalRecords == 0)
                    {
                        continue;
                    }
                    if (section.Section.Orientation == SectionOrientation.Vertical)
                    {
                        yield return MatrixRange.Create(
                            MatrixPos.Create(section.RealStart, sheetRange.Column1),
                            Presentation.SheetLimit.Column2,
                            totalRecords);
                    }
                    else
                    {
                        yield return MatrixRange.Create(
                            MatrixPos.Create(sheetRange.Row1, section.RealStart),
                            totalRecords,
                            Presentation.SheetLimit.Row2);
                    }
                }
            }
        }

        /// <summary>
        /// None when the sheet is not record-based. Page when the toolbar row has no arrVCRArray
        /// name. Record when a section array is named.
        /// </summary>
        public override DetailViewType DetailViewType
        {
            get
            {
                if (!IsRecordBased)
                {
                    return DetailViewType.None;
                }

                if (string.IsNullOrWhiteSpace(GetSectionArrayName()))
                {
                    return DetailViewType.Page;
                }

                return DetailViewType.Record;
            }
        }

        /// <summary>
        /// The forced path looks the row up on every read. Otherwise the lookup is cached only once
        /// both a formset view model exists and a recalculation has happened; until then
        /// int.MinValue is returned.
        /// </summary>
        protected int VCRTableIndex
        {
            get
            {
                if (_forceSetRecordNumber)
                {
                    // Not cached, so forcing does not overwrite the sheet's own toolbar row.
                    return GetVcrTableIndex(matchOnInputName: true);
                }

                if (_vcrTableIndex == int.MinValue &&
                    this.FormsetViewModel != null)
                {
                    if (IsCalculated)
                    {
                        _vcrTableIndex = GetVcrTableIndex();
                    }

                    return _vcrTableIndex;
                }

                return _vcrTableIndex;
            }
        }

        /// <summary>
        /// Sheet names starting with these are not details sheets although they begin with "detail".
        /// </summary>
        private static readonly string[] ExemptDetails = { "Detail Report" };

        /// <summary>
        /// An input sheet's name starts with "input", compared case-insensitively.
        /// </summary>
        public bool IsInputSheet()
        {
            return Name.StartsWith("input", StringComparison.CurrentCultureIgnoreCase) &&
                   !ExemptDetails.Any(e => Name.StartsWith(e, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// A details sheet's name starts with "detail", compared case-insensitively, unless it is
        /// one of <see cref="ExemptDetails"/>.
        /// </summary>
        public bool IsDetailsSheet()
        {
            return Name.StartsWith("detail", StringComparison.CurrentCultureIgnoreCase) &&
                   !ExemptDetails.Any(e => Name.StartsWith(e, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Scans the toolbar from row 1 and returns the first row whose arrVCRSheet text equals
        /// this sheet's name exactly and case-sensitively. When matchOnInputName is set, a row
        /// reading "Input" in any case also matches. Returns 0 when there is no toolbar or no
        /// match. Example: rows "Input" and "Detail A" give 2 for sheet "Detail A", but 1 when
        /// forced.
        /// </summary>
        private int GetVcrTableIndex(bool matchOnInputName = false)
        {
            ITable vcrTable = GetVCRTable();
            if (vcrTable == null)
            {
                // Not an application sheet configuration
                return 0;
            }

            for (int index = 1; index <= vcrTable.NumRows; index++)
            {
                string sheetName = vcrTable.GetElement(index, "arrVCRSheet").Value.AsString;

                if ((matchOnInputName && sheetName.EqualsIgnoreCase("Input")) ||
                    sheetName == this.Name)
                {
                    return index;
                }
            }

            // We did not find a valid match row.
            return 0;
        }

        /// <summary>
        /// A false arrVCRColumnDisp means records run along rows. A missing or error element
        /// defaults to true.
        /// </summary>
        public override bool HasRowBasedRecords
        {
            get
            {
                return this.GetTableValue(
                    "arrVCRColumnDisp",
                    x => !x.AsBool,
                    true);
            }
        }

        /// <summary>
        /// Each capability is available only when the name stored in its toolbar column resolves to
        /// a cell on this form.
        /// </summary>
        public bool CanAddDetailRecords
        {
            get
            {
                return GetAddArrayCell() != null;
            }
        }

        public bool CanDeleteDetailRecords
        {
            get
            {
                return GetDeleteArrayCell() != null;
            }
        }

        public bool CanFindDetailRecords
        {
            get
            {
                return GetFindArrayCell() != null;
            }
        }

        public bool CanSortDetailRecords
        {
            get
            {
                // Sorting needs both the header list and the cell that receives the chosen sort
                // key.
                return GetSortHeadersCell() != null && GetSortCell() != null;
            }
        }

        public bool CanDeleteCurrentRecord
        {
            get { return this.CanDeleteCurrentDetailRecord(this.RecordNumber); }
        }

        /// <summary>
        /// A record can be deleted only if a delete array exists, the record lies within
        /// 1..TotalRecords, and its row association in the section array has an ArrayUniqueId equal
        /// to the arrVCRDelete text. That text is also used as the delete array's cell name.
        /// </summary>
        private bool CanDeleteCurrentDetailRecord(int recordNumber)
        {
            if (
                !CanDeleteDetailRecords ||
                recordNumber > TotalRecords ||
                recordNumber < 1)
            {
                return false;
            }

            string uid = GetTableValue("arrVCRDelete", x => x.AsString, null);

            RowAssociation association;

            if (!TryGetRowAssociation(out association, recordNumber))
            {
                return false;
            }

            return association.ArrayUniqueId == uid;
        }

        /// <summary>
        /// Returns null when the sheet is not record-based, the element is missing, or its value is
        /// not a string.
        /// </summary>
        private string GetSectionArrayName()
        {
            ITableElement element = GetTableElement("arrVCRArray");

            if (element != null && element.Value.IsString)
            {
                return element.Value.AsString;
            }

            return null;
        }

        private ICell GetAddArrayCell()
        {
            return GetCellByNameInTable("arrVCRAdd");
        }

        private ICell GetDeleteArrayCell()
        {
            return GetCellByNameInTable("arrVCRDelete");
        }

        private ICell GetFindArrayCell()
        {
            return GetCellByNameInTable("arrVCRFind");
        }

        private ICell GetSortHeadersCell()
        {
            return GetCellByNameInTable("arrVCRSortHeaders");
        }

        private ICell GetSortCell()
        {
            return GetCellByNameInTable("arrVCRSortCol");
        }

        private ICell GetCellByNameInTable(string arrName)
        {
            // A missing or error element gives null, which is passed unchanged to
            // Form.GetCellByName.
            string name = GetTableValue(arrName, x => x.AsString, null);
            return Form.GetCellByName(name);
        }

        /// <summary>
        /// The value to search records with using the Find command.
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            // Assigning a different string starts a fresh find pass and re-queries FindCommand;
            // assigning the same string does nothing.
            set
            {
                if (_searchString == value)
                {
                    return;
                }

                _searchString = value;
                _firstSearch = true;
                ViewModelHelpers.Notify(PropertyChangedEvent, this, "SearchString");
                FindCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets the current record number.
        /// </summary>
        public int RecordNumber
        {
            // Returns 0 when no record-number cells resolve or the first cell holds an array.
            // Otherwise it returns the first cell's integer value, after the one-time sync has
            // aligned the other cells with "IndexNum".
            get
            {
                IEnumerable<ICell> recordNumberCells = RecordNumberCells;

                if (recordNumberCells == null || !recordNumberCells.Any())
                {
                    return 0;
                }

                SyncronizeRecordNumbers();

                var value = recordNumberCells.First().Value;

                if (value.ValueTypeInfo == RuntimeVariantTypeInfo.CellDataArray)
                {
                    return 0;
                }

                return value.AsInt32;
            }

            set
            {
                // Assignment takes the full path: UI selection, commit and recalculation.
                SetRecordNumber(value, true);
            }
        }

        /// <summary>
        /// The detail grid moves the sheet to the record of its selected row.
        /// </summary>
        public override void UpdateRecordNumber(int recordNumber)
        {
            // Goes through the RecordNumber setter, so the selection, commit and recalculation all
            // follow.
            RecordNumber = recordNumber;
        }

        /// <summary>
        /// syncWithUI is false only for selection-driven changes, which already have the right
        /// selection. These skip the re-selection and recalculation and instead, on a details sheet
        /// that actually changed, flag the input sheet for refresh.
        /// </summary>
        private void SetRecordNumber(int value, bool syncWithUI)
        {
            bool valueChanged = false;
            SetRecordNuber(value, out valueChanged);
            // Re-reads RecordNumber from the cells rather than using the requested value.
            if (syncWithUI)
                ReflectRecordNumberInUI(RecordNumber);

            // Committed before Recalculate so the pending edit is part of the recalculation.
            CommitEdit();
            if (syncWithUI)
                Recalculate();
            else if (valueChanged && this.IsDetailsSheet())
            {
                ((IHasMetadata) Form).Metadata[RefreshInputSheet] = true;
            }
            
            // A record change restarts find passes, so a later Find does not treat its first match
            // as a wrap.
            _firstSearch = true;

            // When no expanded section shows any record there is no record cell to select, so the
            // cursor goes to the start cell instead.
            if (!ExpandedSections.Any(c => c.VisibleRecords > 0))
            {
                if (StartCellProcessor != null)
                {
                    StartCellProcessor.GotoStartCell();
                }
            }

            if (this.ActiveEditControl != null)
            {
                this.ActiveEditControl.RefreshValue();
            }

            // Listeners and command states are refreshed on every call, whether or not a cell
            // value changed.
            ViewModelHelpers.Notify(PropertyChangedEvent, this, "RecordNumber");
            ViewModelHelpers.Notify(PropertyChangedEvent, this, "CanDeleteCurrentRecord");
            this.FirstRecordCommand.RaiseCanExecuteChanged();
            this.PreviousRecordCommand.RaiseCanExecuteChanged();
            this.NextRecordCommand.RaiseCanExecuteChanged();
            this.LastRecordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Writes the number only into record-number cells whose value differs, and reports through
        /// valueChanged whether any were written. A null or empty cell list writes nothing. Writes
        /// go through SetCellValueAndPreserveModifiedFlag, so changing records alone does not mark
        /// the formset modified.
        /// </summary>
        public void SetRecordNuber(int value, out bool valueChanged)
        {
            valueChanged = false;

            IEnumerable<ICell> cells = RecordNumberCells;                

            if(cells.IsNullOrEmpty())
            {
                return;
            }

            RuntimeValue newValue = RuntimeValue.Create(value);
            IEnumerable<ICell> notEqualCells = cells.Where(cell => !cell.Value.Equals(newValue));

            foreach (var cell in notEqualCells)
            {
                valueChanged = true;
                SetCellValueAndPreserveModifiedFlag(cell, value);
            }
        }

        /// <summary>
        /// Maps a record number to its sheet row (vertical) or column (horizontal). Example: one
        /// section starting at 5 with stride 2 maps record 3 to 5 + (3 - 1) * 2 = 9. A record past
        /// every section maps to the first section's start.
        /// </summary>
        private int ConvertRecordNumToRowColOnSheet(int recNum)
        {
            return GetVcrRecordIndexOrRowCol(
                (allRowsCount, visibleRecordCount, offset) => 
                    visibleRecordCount + offset >= recNum,
                (allRowsCount, visibleRecordCount, stride) => 
                    allRowsCount + (recNum - visibleRecordCount) * stride,
                false);
        }

        /// <summary>
        /// Inverse of ConvertRecordNumToRowColOnSheet. Example: start 5, stride 2, row 9 gives 1 +
        /// (9 - 5) / 2 = 3, and row 10 also gives 3 through integer division. Positions before the
        /// first section give zero or less, which the caller rejects.
        /// </summary>
        private int ConvertRowColToRecordNumber(int rowCol)
        {
            return GetVcrRecordIndexOrRowCol(
                (allRowsCount, visibleRecordCount, offset) => 
                    allRowsCount + offset >= rowCol,
                (allRowsCount, visibleRecordCount, stride) => 
                    visibleRecordCount + (rowCol - allRowsCount) / stride);
        }

        /// <summary>
        /// Walks the expanded sections in start order while tracking the sheet position reached
        /// (allRowsCount) and the records passed so far. The first section for which
        /// sectionSelector holds supplies the answer through returnSelector. First() needs at least
        /// one section, so every caller returns early when none exist.
        /// </summary>
        private int GetVcrRecordIndexOrRowCol(
            Func<int /*allRowsCount*/, int /*visibleRecordCount*/, int /*sectionRecordCount*/, bool> sectionSelector,
            Func<int /*allRowCount*/, int /*visibleRecordCount*/, int /*stride*/, int> returnSelector,
            bool returnIndex = true)
        {
            var sections = ExpandedSections.OfType<SheetDimensionAdapter.SectionData>().OrderBy(s => s.StartIndex);
            var allRowsCount = sections.First().StartIndex;
            var visibleRecordsCountTotal = 0;
            SheetDimensionAdapter.SectionData previousSection = null;
            int initialIndex = 1;
            foreach (var section in sections)
            {
                if (previousSection == null)
                {
                    previousSection = section;
                    initialIndex = section.StartIndex;
                }
                else
                {
                    var prevLastSectionIndex = previousSection.StartIndex;
                    // Adds the gap between this section's start and the previous section's start,
                    // minus one.
                    allRowsCount += (section.StartIndex - prevLastSectionIndex - 1);
                    previousSection = section;
                }

                var sectionRecordsCount = section.VisibleRecords*section.Stride;

                if (sectionSelector(allRowsCount, visibleRecordsCountTotal, sectionRecordsCount))
                {
                    // Incremented before returnSelector, so the result is 1-based. Example: the
                    // first section yields record 1 at its own start position.
                    visibleRecordsCountTotal++;
                    return returnSelector(allRowsCount, visibleRecordsCountTotal, section.Stride);
                }

                visibleRecordsCountTotal += section.VisibleRecords;
                // A section with no visible records still advances the position by one.
                allRowsCount += 
                    section.VisibleRecords == 0 ? 1 : section.NumRecords;
            }

            // A record-to-position lookup that fails falls back to the first section's start; a
            // position-to-record lookup falls back to record 1.
            if (!returnIndex)
            {
                return initialIndex;
            }

            // We're at the end of the sheet. We have our first section
            // by default.
            return 1;
        }

        /// <summary>
        /// Selects the cell for a record. The first tabbable, visible cell in the expanded ranges,
        /// by column (vertical) or row (horizontal), sets the other coordinate, and the computed
        /// record position replaces the row or column. Example: vertical, first column 3, record 3
        /// at row 7 selects (7, 3), widened to its merged range.
        /// </summary>
        private void ReflectRecordNumberInUI(int newValue)
        {
            IEnumerable<SheetDimensionAdapter.SectionData> sections = ExpandedSections.OfType<SheetDimensionAdapter.SectionData>();

            if (sections.IsEmpty())
            {
                return;
            }

            var cellsToSelect = new List<IMatrixCellPresentation>();
            foreach (var range in ExpandedSectionRanges)
            {
                cellsToSelect.AddRange(GetCellsInRange(range));
            }

            if (cellsToSelect.IsEmpty())
            {
                return;
            }

            var isVertical = sections.First().Section.Orientation ==
                             SectionOrientation.Vertical;

            var orderedCells = cellsToSelect.OrderBy(x =>
            {
                return isVertical ? x.CellPosition.Column : x.CellPosition.Row;
            });

            var rowCol = ConvertRecordNumToRowColOnSheet(newValue);
            var initialPosition = orderedCells.First().CellPosition;
            var finalPosition = isVertical
                ? initialPosition.WithRow(rowCol)
                : initialPosition.WithColumn(rowCol);
            bool cellMerged;
            var mergedRange = this.SheetLayout.GetMergedRange(finalPosition, out cellMerged);
            // Guards the selection change so OnSelectionChanged does not convert it straight back
            // into a record number.
            _internalSelection = true;
            this.Selection.AddSelection(mergedRange, clearFirst: true);
            _internalSelection = false;

            // Editing starts automatically only on unlocked cells.
            if (this.SelectedCellPresentation.LockState == CellPresentationLockState.Unlocked)
            {
                this.BeginEdit();
            }

            DelayScrollIntoView(mergedRange);
        }

        /// <summary>
        /// Converts the top-left cell of the active selection into a record number and applies it
        /// without re-selecting. Results outside 1..TotalRecords, or equal to the current record,
        /// are ignored.
        /// </summary>
        private void SetRecordNumberBasedOnUISelection()
        {
            IEnumerable<SheetDimensionAdapter.SectionData> sections = ExpandedSections.OfType<SheetDimensionAdapter.SectionData>();

            if (sections.IsEmpty())
            {
                return;
            }

            if (_internalSelection)
            {
                return;
            }

            SelectedRangeViewModel selectedRange = this.Selection.ActiveCell as SelectedRangeViewModel;
            if (selectedRange == null)
            {
                return;
            }
            MatrixPos initialPosition =  selectedRange.Range.Cell1;

            var isVertical = sections.First().Section.Orientation ==
                             SectionOrientation.Vertical;

            int rowCol = isVertical ? initialPosition.Row : initialPosition.Column;
            int recordNumber = ConvertRowColToRecordNumber(rowCol);

            if (recordNumber <= this.TotalRecords && 
                recordNumber > 0 && 
                recordNumber != RecordNumber)
            {
                this.SetRecordNumber(recordNumber, false);
            }
        }

        /// <summary>
        /// Keeps only cells whose row and column are both visible and that can be tabbed into.
        /// Visibility is checked once per distinct row and column.
        /// </summary>
        private IEnumerable<IMatrixCellPresentation> GetCellsInRange(MatrixRange range)
        {
            var presRange = this.Presentation.SpreadsheetCells.ItemsInRange(range);
            var validRows = new List<int>();
            foreach (var row in presRange.Select(x => x.CellPosition.Row).Distinct())
            {
                if (GetRowColVisibility(MatrixAxis.Row, row))
                {
                    validRows.Add(row);
                }
            }

            var validCols = new List<int>();
            foreach (var col in presRange.Select(x => x.CellPosition.Column).Distinct())
            {
                if (GetRowColVisibility(MatrixAxis.Col, col))
                {
                    validCols.Add(col);
                }
            }

            return presRange
                .Where(x => validRows.Contains(x.CellPosition.Row) && 
                    validCols.Contains(x.CellPosition.Column) &&
                    x.CanBeTabbedInto());
        }

        /// <summary>
        /// Parsed once from the arrVCRRowOffset text. Missing or unparsable text falls back to 1,
        /// and that fallback is cached as well.
        /// </summary>
        public int VCRRowOffset
        {
            get
            {
                if (_rowOffset == int.MinValue)
                {
                    if (!int.TryParse(
                        GetTableValue(
                            "arrVCRRowOffset",
                            x => x.AsString,
                            null),
                        out _rowOffset))
                    {
                        _rowOffset = 1;
                    }
                }

                return _rowOffset;
            }
        }

        private IEnumerable<ICell> RecordNumberCells
        {
            get
            {
                // A null result is not cached, so the lookup repeats on each access until an
                // address exists.
                return _recordNumberCells ?? (_recordNumberCells = GetRecordNumberCells());
            }
        }

        /// <summary>
        /// arrVCRCurNum holds comma-separated cell names, which are trimmed. Empty entries and
        /// names that resolve to no cell are dropped. Example: "A, B,," gives the cells named A and
        /// B.
        /// </summary>
        private ICell[] GetRecordNumberCells()
        {
            string arrayCellAddress = GetTableValue(
                "arrVCRCurNum",
                x => x.AsString,
                string.Empty);

            if (string.IsNullOrWhiteSpace(arrayCellAddress))
            {
                // Exceptional conditions should not happen any more.
                return null;
            }

            var numbers = from cellAddress in arrayCellAddress.Split(
                new [] { ',' }, 
                StringSplitOptions.RemoveEmptyEntries)
                          select Form.GetCellByName(cellAddress.Trim());
            return numbers.WhereNotNull().ToArray();
        }

        /// <summary>
        /// Gets the total count of detail records including temporary ones
        /// for insertion.
        /// </summary>
        public int TotalRecords
        {
            get
            {
                // Read fresh on every access; it is 0 when the sheet is not record-based or the
                // element is missing or an error.
                return GetTableValue(
                    "arrVCRTotNum",
                    x => x.AsInt32,
                    0);
            }
        }

        public int FirstRecord
        {
            get
            {
                // Cached once non-negative. Before the first recalculation the default 0 may be
                // cached, but that cache is cleared when the recalculation arrives.
                if (_firstRecord < 0)
                {
                    _firstRecord = GetTableValue(
                        "arrVCRStartNum",
                        x => x.AsInt32,
                        0);
                }

                return _firstRecord;
            }
        }

        /// <summary>
        /// Override to take the toolbar from somewhere other than the form table "arrVCRToolbar".
        /// </summary>
        protected virtual ITable GetVCRTable()
        {
            return Form.GetTable("arrVCRToolbar");
        }

        protected ITableElement GetTableElement(string colName)
        {
            // Every toolbar lookup passes through here, so a sheet that is not record-based sees
            // only defaults.
            if (!IsRecordBased)
            {
                return null;
            }

            ITable vcrTable = GetVCRTable();
            if (vcrTable == null)
            {
                return null;
            }

            return vcrTable.GetElement(VCRTableIndex, colName);
        }

        /// <summary>
        /// Returns defaultValue when the element is missing or holds an error; otherwise the getter
        /// converts the value.
        /// </summary>
        protected T GetTableValue<T>(string colName, Func<RuntimeValue, T> getter, T defaultValue)
        {
            var element = GetTableElement(colName);
            if (element == null || element.Value.IsError)
            {
                return defaultValue;
            }

            return getter(element.Value);
        }

        #endregion // Properties

        #region Private Methods

        /// <summary>
        /// Builds all eight commands. CanExecute for navigation reads RecordNumber, FirstRecord and
        /// TotalRecords, which is why RefreshCommands runs after each recalculation.
        /// </summary>
        private void PrepareCommands()
        {
            this.FirstRecordCommand = new DelegateCommand<object>(
                (o) =>
                {
                    this.RecordNumber = FirstRecord;
                },
                (o) => this.RecordNumber > FirstRecord
            );

            this.PreviousRecordCommand = new DelegateCommand<object>(
                (o) =>
                {
                    // Reads through the getter and writes through the full setter, so the step
                    // also re-selects and recalculates.
                    this.RecordNumber--;
                },
                (o) => this.RecordNumber > FirstRecord
            );

            this.NextRecordCommand = new DelegateCommand<object>(
                (o) =>
                {
                    // On the last record, Next appends a new record rather than moving. CanExecute
                    // allows this only in the Record view type.
                    if (this.RecordNumber == this.TotalRecords)
                    {
                        this.AddRecordCommand.Execute(null);
                    }
                    else
                    {
                        this.RecordNumber++;
                    }
                },
                (o) => this.RecordNumber < this.TotalRecords ||
                    this.DetailViewType == DetailViewType.Record
            );

            this.LastRecordCommand = new DelegateCommand<object>(
                (o) =>
                {
                    this.RecordNumber = TotalRecords;
                },
                (o) => this.RecordNumber != this.TotalRecords
            );

            this.AddRecordCommand = new DelegateCommand<object>(
                (_) =>
                {
                    // Appends one row and recalculates, so TotalRecords already includes the new
                    // record when it becomes current.
                    AddRecordToDetail(1);
                    this.RecordNumber = TotalRecords;
                    RefreshScrollbars();
                    RefreshNavigableCellRanges();

                    // With no expanded sections there is no record cell to select, so the cursor
                    // goes to the start cell.
                    if (ExpandedSections.IsEmpty() && StartCellProcessor != null)
                    {
                        StartCellProcessor.GotoStartCell();
                    }
                },
                (_) => IsRecordBased);

            this.DeleteRecordCommand = new DelegateCommand<object>(
                (o) =>
                {
                    int recordToDelete;
                    // The current record must map to a row in the delete array; otherwise nothing
                    // is deleted.
                    if (!TryGetRecordToDelete(out recordToDelete))
                    {
                        return;
                    }

                    DeleteRecordFromDetail(recordToDelete, 1);
                    RefreshScrollbars();
                    RefreshNavigableCellRanges();
                },
                (_) => IsRecordBased
            );

            this.FindCommand = new DelegateCommand<object>(
                (o) =>
                {
                    FindFirstMatch();
                },
                (_) => !string.IsNullOrWhiteSpace(SearchString)
            );

            this.SortRecordsCommand = new DelegateCommand<object>(
                SortRecords,
                (_) => CanSortDetailRecords
            );
        }

        /// <summary>
        /// Only the navigation commands depend on recalculated totals, so only they are re-queried.
        /// </summary>
        private void RefreshCommands()
        {
            this.FirstRecordCommand.RaiseCanExecuteChanged();
            this.LastRecordCommand.RaiseCanExecuteChanged();
            this.PreviousRecordCommand.RaiseCanExecuteChanged();
            this.NextRecordCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Looks up the row association for a record in the section array. It fails when the array
        /// is absent, unset or not a table, or when the record exceeds its row count.
        /// </summary>
        private bool TryGetRowAssociation(out RowAssociation association, int recordNumber)
        {
            association = null;

            string arrayName = GetSectionArrayName();

            if (!String.IsNullOrEmpty(arrayName))
            {
                ICell cell = Form.GetCellByName(arrayName);

                if (cell != null && cell.Value.IsSet && cell.Value.IsTable)
                {
                    IRowAssociations associations = cell.Value.CellDataArray().RowAssociations;

                    if (associations != null && associations.NumRows >= recordNumber)
                    {
                        association = associations.AssociatedRow(recordNumber);
                    }

                    return association != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Delete-array rows may be ordered differently from the section array, so the current
        /// record is matched by both its row and array unique ids rather than by number.
        /// </summary>
        private bool TryGetRecordToDelete(out int record)
        {
            record = 0;

            RowAssociation association1;

            if (!TryGetRowAssociation(out association1, RecordNumber))
            {
                return false;
            }

            // Unfortunately in the case of inverted row associations the 
            // association retrieved by using the delete array will appear wrong as well.

            ICell cell = GetDeleteArrayCell();

            if (cell != null && cell.Value.IsSet && cell.Value.IsTable)
            {
                IRowAssociations associations = cell.Value.CellDataArray().RowAssociations;

                int rowCount = associations.NumRows;
                // The first delete-array row whose row and array unique ids match the current
                // record's association becomes the row to delete; 0 means none was found.
                for (int row = 1; row <= rowCount; row++)
                {
                    RowAssociation association2 = associations.AssociatedRow(row);

                    if (association1.RowUniqueId == association2.RowUniqueId &&
                        association1.ArrayUniqueId == association2.ArrayUniqueId)
                    {
                        record = row;
                        break;
                    }
                }
            }

            return record > 0;
        }

        /// <summary>
        /// Flow: subscribers may cancel, then the edit is cancelled. Cell metadata for the rows is
        /// deleted before the rows themselves. The table is recalculated before the record number
        /// is restored, so the new totals apply to it.
        /// </summary>
        private void DeleteRecordFromDetail(int recordNumber, int numberToDelete)
        {
            ICell cell = GetDeleteArrayCell();

            if (cell == null || !cell.Value.IsTable)
            {
                return;
            }

            if (OnDeletingRecordFromDetail().Cancel)
            {
                return;
            }

            _firstSearch = true;
            CancelEdit();
            ITable table = cell.Value.AsTable;

            // SpecialCase: Deleting of the last row requires special handling,
            if (TotalRecords == 1 && RecordNumber == 1)
            {
                // When the only record is deleted, a blank one is appended first; this also moves
                // RecordNumber to 2, so the sheet keeps at least one record.
                this.AddRecordCommand.Execute(null);
            }

            // Added Server Boundary :-- Deleting the metadata for the record if it is deleted.
            CellMetadataHelper.DeleteMetadataForTheseRows(this, recordNumber, numberToDelete);

            table.DeleteRow(recordNumber, numberToDelete);
            // Keeps the same record when it lies after the deleted row, otherwise moves to the
            // record before it. Example: deleting row 3 at record 5 gives 2 + 2 = 4, and at record
            // 3 gives 2. Deleting row 1 at record 1 gives 0, which the next check raises to 1.
            int newRecordNumber = recordNumber - 1 + Math.Max(0, RecordNumber - recordNumber);

            if (newRecordNumber <= 0)
            {
                newRecordNumber = 1;
            }

            cell.SetModified();

            Recalculate();
            this.RecordNumber = newRecordNumber;

            ViewModelHelpers.Notify(PropertyChangedEvent, this, "ExpandedSectionRanges");
        }

        /// <summary>
        /// A handler that sets Cancel stops the deletion before any edit, metadata or table change.
        /// </summary>
        private CancelEventArgs OnDeletingRecordFromDetail()
        {
            CancelEventArgs result = new CancelEventArgs();
            if (this.DeletingRecordFromDetail != null)
            {
                this.DeletingRecordFromDetail(this, result);
            }

            return result;
        }

        /// <summary>
        /// Appends the rows to the add array and marks that cell modified. The recalculation that
        /// follows gives TotalRecords the new count for the caller.
        /// </summary>
        private void AddRecordToDetail(int numberToAdd)
        {
            ICell cell = GetAddArrayCell();

            if (cell == null || !cell.Value.IsTable)
            {
                return;
            }

            ITable table = cell.Value.AsTable;
            table.AppendRow(numberToAdd);
            cell.SetModified();

            Recalculate();

            ViewModelHelpers.Notify(PropertyChangedEvent, this, "ExpandedSectionRanges");
        }

        /// <summary>
        /// Searches the rows after the current record first, then wraps round from row 1 to the one
        /// before it; the current record itself is never searched. The first match of a pass is
        /// remembered. When a later Find lands on it again, NoMatchesFound(false) is raised and a
        /// new pass begins. With no match anywhere the event reports whether this was the pass's
        /// first search.
        /// </summary>
        private void FindFirstMatch()
        {
            if (string.IsNullOrWhiteSpace(SearchString))
            {
                return;
            }

            ICell cell = GetFindArrayCell();

            if (cell == null || !cell.Value.IsTable)
            {
                return;
            }

            ITable table = cell.Value.AsTable;
            Tuple<int, int> result = null;

            if (_firstSearch)
            {
                _firstResultRow = _invalidRecordNumber;
            }

            for (int row = RecordNumber + 1; row <= table.NumRows; row++)
            {
                result = FindMatchInRow(row, table);

                if (result != null)
                {
                    break;
                }
            }

            if (result == null)
            {
                for (int row = 1; row < RecordNumber; row++)
                {
                    result = FindMatchInRow(row, table);

                    if (result != null)
                    {
                        break;
                    }
                }
            }

            if (result != null)
            {
                bool wasFirst = _firstSearch;

                int row = result.Item1;
                if (_firstResultRow == row)
                {
                    OnNoMatchesFound(_firstSearch);
                    _firstSearch = true;
                }
                else
                {
                    // Setting RecordNumber resets _firstSearch, so it is cleared again on the next
                    // line to keep the pass going.
                    RecordNumber = row;
                    _firstSearch = false;
                }

                // Only the pass's first search records its landing row, so later matches can tell
                // when the search has come back round.
                if (wasFirst)
                {
                    _firstResultRow = RecordNumber;
                }
            }
            else
            {
                OnNoMatchesFound(_firstSearch);
            }
        }

        /// <summary>
        /// Returns the row and column of the first cell whose text contains SearchString, ignoring
        /// case, or null when no cell in the row matches.
        /// </summary>
        private Tuple<int, int> FindMatchInRow(int row, ITable table)
        {
            for (int col = 1; col <= table.NumCols; col++)
            {
                string contents = table.GetElement(row, col).Value.AsString;

                if (contents.ContainsIgnoreCase(SearchString))
                {
                    return Tuple.Create(row, col);
                }
            }

            return null;
        }

        /// <summary>
        /// The flag tells subscribers whether the failed search was the first of its pass.
        /// </summary>
        protected void OnNoMatchesFound(bool isFirstSearch)
        {
            NoMatchesFound(this, new EventArgs<bool>(isFirstSearch));
        }

        /// <summary>
        /// Header rows supply a description in column 1 and a sort key in column 2, and their
        /// 1-based row becomes the descriptor index. The chosen key is written to the sort cell,
        /// prefixed with "-" when descending, without marking the formset modified. Example:
        /// descending on header row 2 with key "Name" writes "-Name".
        /// </summary>
        private void SortRecords(object param)
        {
            ICell headerCell = GetSortHeadersCell();
            ICell sortCell = GetSortCell();

            if (headerCell == null || !headerCell.Value.IsTable || sortCell == null)
            {
                return;
            }

            var columnDescriptors = new List<ColumnDescriptor>();
            ITable headerTable = headerCell.Value.AsTable;
            for (int i = 1; i <= headerTable.NumRows; i++)
            {
                var description = headerTable.GetElement(i, 1).Value.AsString;
                var column = new ColumnDescriptor(i, description);
                columnDescriptors.Add(column);
            }

            // Fire off notification of the sort event.
            SortingRecordsEventArgs result = OnSortingRecords(columnDescriptors);

            ColumnDescriptor selectedItem = result.SelectedItem;
            if (result.Cancel || selectedItem == null)
            {
                return;
            }

            var descending = result.SortDirection == ListSortDirection.Descending;

            string sortValue = headerTable.GetElement(selectedItem.Index, 2).Value.AsString;
            var value = (descending ? "-" : "") + sortValue;
            SetCellValueAndPreserveModifiedFlag(sortCell, value);
            Recalculate();
        }

        /// <summary>
        /// Subscribers pick SelectedItem and SortDirection, or set Cancel. Override to supply them
        /// in another way.
        /// </summary>
        protected virtual SortingRecordsEventArgs OnSortingRecords(
            IEnumerable<ColumnDescriptor> columns)
        {
            var result = new SortingRecordsEventArgs();
            result.Item = columns;

            SortingRecords(this, result);
            return result;
        }

        /// <summary>
        /// Check ProformaWatermark client types and if they exist on this forms.
        /// Set up the UniformIds to watch so that ProformaWatermark client types work.
        /// </summary>
        private void StartWatchingForProformaWatermarkChanges()
        {
            var watermarks = this.GetWatermarks();
            if (!watermarks.Any())
            {
                // we don't have any watermarks for this sheet so don't bother with special watches
                return;
            }

            // Prevents a second set of subscriptions while the first set is still live.
            if (_watermarkChangesSubsription != null)
            {
                return;
            }

            // WatermarkDisplayProforma and WatermarkPrintProforma are client types
            // Only watch cells that exist
            IEnumerable<IUniformId> items =
                new[]
                {
                    "WatermarkDisplayProforma",
                    "WatermarkPrintProforma"
                }
                .Select((name) => this.Parent.Form.GetChild(FormsetUniformIdAxis.GlobalName, name)) // get client types
                .Where(cell => cell != null) // only where they exist
                .Select(cell => cell.UniformId); // get the UniformId

            IUniformId[] cells = items as IUniformId[] ?? items.ToArray();
            if (!cells.Any())
            {
                return;
            }

            var cellObservable = this.FormsetViewModel.Formset.CreateCellObservable();
            cellObservable.StartWatching(cells); // start watching for changes on these cells
            this._watermarkChangesSubsription = cellObservable.Subscribe((cell) =>
            {
                this._watermarkRefreshNeeded = true;
            });

            this._watermarkCalculatedSubscription = this.CalcModelAdaptor.Recalculated
                .Subscribe(_ =>
                {
                    if (!this._watermarkRefreshNeeded)
                    {
                        return;
                    }

                    // regenerate watermarks
                    // Notify this sheet the watermarks have changed
                    this.GenerateWatermark();
                    this.Refresh(true);

                    this._watermarkRefreshNeeded = false;
                });
        }

        /// <summary>
        /// Disposes both watermark subscriptions and clears them, so
        /// StartWatchingForProformaWatermarkChanges could set them up again.
        /// </summary>
        private void CleanupProformaWatermarkWatches()
        {
            if (this._watermarkChangesSubsription != null)
            {
                this._watermarkChangesSubsription.Dispose();
                this._watermarkChangesSubsription = null;
            }
            if (this._watermarkCalculatedSubscription != null)
            {
                this._watermarkCalculatedSubscription.Dispose();
                this._watermarkCalculatedSubscription = null;
            }
        }

        /// <summary>
        /// Snapshots the formset's modified state before the write. If the write alone turns it
        /// from clean to modified, it is cleared again, so navigation and sort settings do not
        /// count as user edits. An already modified formset stays modified.
        /// </summary>
        private void SetCellValueAndPreserveModifiedFlag(ICell cell, RuntimeValue value)
        {
            bool modified = false;
            var formset = FormsetViewModel.Formset;

            if (formset != null)
            {
                modified = formset.Modified;
            }

            cell.Value = value;

            if (formset != null && !modified && formset.Modified)
            {
                formset.ClearModified();
            }
        }

        #endregion // Private Methods

        /// <summary>
        /// Acts only when the sheet's name is exactly "Input", ignoring case. It writes the record
        /// into the active form's "DisplayNum" cell and recalculates the sheet before moving
        /// RecordNumber, which recalculates again, then forces a refresh.
        /// </summary>
        public void SelectProperIndexColRowForInputSheet(int record)
        {
            if(!Sheet.Name.Equals("Input",StringComparison.CurrentCultureIgnoreCase))
            {
                return;
            }

            ICell cell = ActiveForm.GetCellByName("DisplayNum");
            if(cell == null)
            {
                return;
            }

            cell.Value = RuntimeValue.Create(record);

            Sheet.Recalculate();

            RecordNumber = record;
            Refresh(forceRefresh: true);
        }

        /// <summary>
        /// Writes "0" into the active cell before the base behaviour; with no active cell neither
        /// step runs.
        /// </summary>
        public override void SetHardCodedZero()
        {
            if (ActiveCellView.Cell == null)
                return;
            ActiveCellView.Value = "0";
            base.SetHardCodedZero();
        }

        /// <summary>
        /// Remembers the record number so that activation can tell whether it changed while the
        /// sheet was inactive.
        /// </summary>
        public void IsBeingDeactivated()
        {
            base.IsBeingDeactivated();

            if (!IsRecordBased || IsDisposed)
            {
                return;
            }

            _lastRecordNumber = this.RecordNumber;
        }

        /// <summary>
        /// Releases the watermark subscriptions and the command-refresh subscription after the base
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.CleanupProformaWatermarkWatches();
            this._updateCommandsToken.Dispose();
        }
    }
}
