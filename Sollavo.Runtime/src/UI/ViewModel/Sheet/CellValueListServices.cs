/*
 * Builds the selection lists shown in cell drop-downs. A drop table is found by matching the
 * presentation ID's portable form against each table's bound item and that item's parent. Each
 * drop table has one cached list, which is cleared and refilled on every request. The payer drop
 * table is filled from a payer list obtained through event-aggregator requests and cached
 * statically across instances; other tables are filled from the form table named by the drop
 * table's source. Cells with no drop table get a per-cell user custom list instead. Picking an
 * item writes its value to a destination cell or passes it to a caller callback, and a payer pick
 * also fills the form's payer data array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Threading;
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Handles the logic for taking a <see cref="ICell"/> and returning the list of values that should be searched for.
    /// </summary>
    public class CellValueListServices : ICellValueListServices, IDisposable
    {
        /// <summary>
        /// Used only to log a drop table source that fails to load.
        /// </summary>
        private static readonly ILog Log = LogFactory.Create(LogTypes.ObjectModel);

        /// <summary>
        /// Static, so every instance records into the same tracker; UpdatePayerList resets and
        /// reuses the single static event below for each payer-list request.
        /// </summary>
        private static readonly RuntimeEventTracker RuntimeEventTracker = new RuntimeEventTracker();
        private static readonly RuntimeEvent Tracker = new RuntimeEvent(RuntimeEventType.DropListOpen, new UniformId(null, FormsetUniformIdAxis.NamedCell, "DropListTest"), "DropListTest");

        /// <summary>
        /// Cleared in Dispose; GetList reads it for destination cells, source tables and the payer
        /// array cell.
        /// </summary>
        private IForm _form;
        /// <summary>
        /// Cache of all the lists for a given drop table.
        /// </summary>
        private readonly Dictionary<DropTable, ICellValueSelectionList> _dropTableLists = new Dictionary<DropTable, ICellValueSelectionList>();
        /// <summary>
        /// Snapshot of the provider's drop tables taken in the constructor, so later changes to the
        /// provider are not seen.
        /// </summary>
        private readonly List<DropTable> _dropTables = new List<DropTable>();

        /// <summary>
        /// User custom lists, keyed by the cell ID made relative on the FormInstance axis; each is
        /// created on first request and kept for the life of the instance.
        /// </summary>
        private readonly Dictionary<IUniformId, ICellValueSelectionList> _modifiedLists =
            new Dictionary<IUniformId, ICellValueSelectionList>();

        /// <summary>
        /// Static cache shared by every instance; null means it must be reloaded. It holds the lazy
        /// sequence from GetPayerManagerCellValueList, so the payer tuples are converted again each
        /// time it is enumerated.
        /// </summary>
        private static IEnumerable<CellValueItem> _payerManagerList;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Maps each drop-table list to the cell its selection is written to; the selection handler
        /// reads this map when the selection happens, so later GetList calls can retarget a list.
        /// </summary>
        private readonly Dictionary<ICellValueSelectionList, ICell> _listCells = new Dictionary<ICellValueSelectionList, ICell>();
        private bool _disposed;
        /// <summary>
        /// Both subscriptions stay null when no event aggregator is given; Dispose releases them.
        /// </summary>
        private IDisposable _metadataChangedDisp;
        private IDisposable _updatePayerManagerSubscription;
        public CellValueListServices(
            IForm form,
            IDropTableProvider dropTableProvider,
            IEventAggregator eventAggregator)

        {
            _dropTables = dropTableProvider.DropTables.ToList();
            _form = form;
            _eventAggregator = eventAggregator;
            // Without an aggregator the instance makes no subscriptions and never loads payers,
            // since UpdatePayerList also returns early in that case.
            if (_eventAggregator == null)
            {
                return;
            }
            // A payer-list update event or a Modify of the PayerEINSort preference clears the
            // static cache, so the next payer drop-down request asks for the list again.
            _updatePayerManagerSubscription = _eventAggregator.GetEvent<PayerListUpdatedEvent>().Subscribe(UpdatePayerManagerList);
            _metadataChangedDisp = PreferenceRepository.Current.MetadataChanged
                .Where(p => p.Key.Name == "PayerEINSort" && p.EventKind == MetadataChangeKind.Modify)
                .Subscribe(UpdatePayerManagerList);
        }

        private void UpdatePayerManagerList(object obj)
        {
            // Only invalidates the cache, for all instances; the reload happens lazily in
            // UpdatePayerList on the next payer drop-down request.
            _payerManagerList = null;
        }

        private void UpdatePayerList()
        {
            // Nothing to do while the cache is still filled, or when there is no aggregator to
            // ask.
            if (_payerManagerList != null || _eventAggregator == null)
            {
                return;
            }

            Tracker.Reset();
            Tracker.Start();
            // The calling thread's own dispatcher is used, so Invoke runs the delegate
            // synchronously and the cache is filled before timing stops. Handlers of
            // RequestPayerListEvent must set em.PayerList during Publish.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                var em = new RequestPayerListEventArgs();
                _eventAggregator.GetEvent<RequestPayerListEvent>().Publish(em);
                _payerManagerList = GetPayerManagerCellValueList(em.PayerList);
            });

            Tracker.Stop();
            RuntimeEventTracker.RecordEvent(Tracker);
        }


        public ICellValueSelectionList GetList(ICell cell)
        {
            // Without a presentation ID only the per-cell user custom list is available.
            return GetUserModifiedList(cell);
        }

        private bool IsPayerManagerDropList(IUniformId presentationUniformId)
        {
            // Same first-match lookup as GetList and CellHasDropList; a payer drop list is one
            // whose matched drop table has the source exactly "arrPayerDropTable" (case-sensitive
            // comparison).
            var portablePdfUid = presentationUniformId.CreatePortableId();

            var dropTable = _dropTables.FirstOrDefault(dt =>
                              dt.BoundItem.Segment.IsEqualTo(portablePdfUid.Segment) &&
                              dt.BoundItem.Parent.Segment.IsEqualTo(portablePdfUid.Parent.Segment));
            return dropTable != null && dropTable.Source == "arrPayerDropTable";
        }

        private IEnumerable<CellValueItem> GetPayerManagerCellValueList(IEnumerable<object> payerList)
        {
            // Each element is cast to Tuple<string, string, Guid>; another element type throws
            // InvalidCastException when the sequence is enumerated, not when it is created.
            // Example: ("A", "B", g) becomes display "A - B" with g's string as the value.
            foreach (Tuple<string, string, Guid> payer in payerList)
            {
                var cellItem = new CellValueItem
                {
                    DisplayText = $"{payer.Item1} - {payer.Item2}",
                    Value = payer.Item3.ToString()
                };
                yield return cellItem;
            }
        }

        public ICellValueSelectionList GetList(ICell cell, IUniformId presentationUniformId,
            Action<ICell,string> onSelect = null)
        {
            IEnumerable<CellValueItem> payerList = null; 
            // The payer check runs first, but the payer list is only used if a drop table is also
            // found below.
            if ((presentationUniformId != null && IsPayerManagerDropList(presentationUniformId)))
            {
                UpdatePayerList();

                payerList = _payerManagerList;
            }

            if (presentationUniformId == null)
            {
                return GetUserModifiedList(cell);
            }

            var portablePdfUid = presentationUniformId.CreatePortableId();

            // Takes the first drop table whose bound item and its parent match the portable ID's
            // segments; with no match the cell falls back to its user custom list.
            var dropTable = _dropTables.FirstOrDefault(dt =>
                              dt.BoundItem.Segment.IsEqualTo(portablePdfUid.Segment) &&
                              dt.BoundItem.Parent.Segment.IsEqualTo(portablePdfUid.Parent.Segment));

            if (dropTable == null)
            {
                return GetUserModifiedList(cell);
            }


            ICellValueSelectionList list;
            // One list per drop table, reused across calls and cells; its selection handler is
            // attached only here, when the list is created.
            if (!_dropTableLists.TryGetValue(dropTable, out list))
            {
                list = new CellValueSelectionList { IsLocked = dropTable.LimitToList };
                _dropTableLists.Add(dropTable, list);
                // The handler keeps the onSelect and presentationUniformId of the call that
                // created the list; later calls with another callback or ID do not change them.
                list.SelectedItemChanged += (s, e) =>
                {
                    var valueSelectionResultCell = _listCells[list];
                    if (valueSelectionResultCell == null)
                        return;
                    // Without a callback the selected value is written straight to the target
                    // cell.
                    if (onSelect == null)
                        valueSelectionResultCell.Value = e.Data.Value;
                    else
                    {
                        if (IsPayerManagerDropList(presentationUniformId))
                        {
                            // For payer lists the selected value is the payer's Guid string; the
                            // payer's details go into the payer array, and the callback receives
                            // the fixed string "1" instead of the Guid.
                            GetSelectedPayerManagerItemAndPushIntoArray(e);
                            onSelect(valueSelectionResultCell, "1");
                        }
                        else
                        {
                            onSelect(valueSelectionResultCell, e.Data.Value);
                        }
                        
                    }
                };
            }
            ICell resultCell;
            // Re-resolved whenever no target is stored or the stored one is not the requesting
            // cell: the cell named by the drop table's Destination, or the requesting cell when no
            // such cell exists.
            if (!_listCells.TryGetValue(list, out resultCell) || !ReferenceEquals(resultCell, cell))
            {
                resultCell = _form.GetCellByName(dropTable.Destination) ?? cell;
                _listCells[list] = resultCell;
            }
            // Contents are rebuilt on every call, so the list reflects the current table or payer
            // cache.
            list.Clear();
            if (payerList != null)
                list.AddRange(payerList);
            else
            {
                ITable table;
                try
                {
                    // A failing table lookup is logged and the emptied list is returned without
                    // the blank-item rule below.
                    table = _form.GetTable(dropTable.Source);
                }
                catch (Exception e)
                {
                    var message = $"*** Invalid droptable source: '{dropTable.Source}'";
                    Log.InfoException(message, e);
                    return list;
                }
                if (table != null)
                {
                    IEnumerable<CellValueItem> cellList = CreateItemsFromTable(table, dropTable);
                    // Rows whose display text is null, empty or whitespace are dropped.
                    list.AddRange(cellList.Where(x => !string.IsNullOrWhiteSpace(x.DisplayText)));
                }
            }
            bool alreadyHasItems = list.Items.Any();
            bool alreadyHasBlankItem = alreadyHasItems && list.Items.Any(x => x.DisplayText.EqualsIgnoreCase("(blank)"));
            // A "(blank)" item with an empty value is appended in two cases. One is when items
            // exist, the drop table includes a blank, and no item already reads "(blank)" in any
            // letter case. The other is when the list is empty and limited to the list. Example:
            // an empty table with LimitToList yields just "(blank)".
            if ((alreadyHasItems && dropTable.IncludeBlank && !alreadyHasBlankItem) || (!alreadyHasItems && dropTable.LimitToList))
            {
                list.Add("(blank)", String.Empty);
            }
            return list;
        }

        public bool CellHasDropList(IUniformId presentationUniformId)
        {
            // Same lookup as GetList; true for any matching drop table, payer tables included.
            var portablePdfUid = presentationUniformId.CreatePortableId();

            var dropTable = _dropTables.FirstOrDefault(dt =>
                              dt.BoundItem.Segment.IsEqualTo(portablePdfUid.Segment) &&
                              dt.BoundItem.Parent.Segment.IsEqualTo(portablePdfUid.Parent.Segment));
            return dropTable != null;
        }

        private void GetSelectedPayerManagerItemAndPushIntoArray(EventArgs<CellValueItem> e)
        {
            if (_eventAggregator == null)
            {
                return;
            }
            // Values that are not Guids, such as the empty value of the "(blank)" item, are
            // ignored.
            if (!Guid.TryParse(e.Data.Value, out var id))
            {
                return;
            }
            var args = new RequestSelectedPayerEventArgs { Id = id };
            // Handlers fill args synchronously during Publish; when neither Name nor SsnEin is
            // set, the payer is treated as not found and the array is left alone.
            _eventAggregator.GetEvent<RequestSelectedPayerEvent>().Publish(args);
            if (args.Name == null && args.SsnEin == null)
            {
                return;
            }
            PushDataIntoArrayOnForm(args);
        }

        private void PushDataIntoArrayOnForm(RequestSelectedPayerEventArgs args)
        {
            // Acts only when the form's "arrAllPayerData" cell holds a cell data array. The fields
            // go to row 1, columns 1 to 11, in the order below, and the array is then assigned
            // back to the cell as a new RuntimeValue.
            var arrayCell = _form.GetCellByName("arrAllPayerData");
            if (arrayCell.IsCellDataArray())
            {
                var preparedData = arrayCell.Value.Variant.ActualValue<ICellDataArray>();
                preparedData.GetItem(new MatrixPos(1, 1)).Value = args.Name;
                preparedData.GetItem(new MatrixPos(1, 2)).Value = args.SsnEin;
                preparedData.GetItem(new MatrixPos(1, 3)).Value = args.Address;
                preparedData.GetItem(new MatrixPos(1, 4)).Value = args.Address2;
                preparedData.GetItem(new MatrixPos(1, 5)).Value = args.City;
                preparedData.GetItem(new MatrixPos(1, 6)).Value = args.State;
                preparedData.GetItem(new MatrixPos(1, 7)).Value = args.Zip;
                preparedData.GetItem(new MatrixPos(1, 8)).Value = args.ForeignProvince;
                preparedData.GetItem(new MatrixPos(1, 9)).Value = args.Country;
                preparedData.GetItem(new MatrixPos(1, 10)).Value = args.ForeignPostalCode;
                preparedData.GetItem(new MatrixPos(1, 11)).Value = args.Phone;
                arrayCell.Value = RuntimeValue.Create(preparedData);
            }
        }



        /// <summary>
        /// Not on the interface since we don't want any UI-tied implementation.
        /// </summary>
        private ICellValueSelectionList GetUserModifiedList(ICell cell)
        {
            // Null for a null cell or for a cell without a uniform ID, so callers must handle a
            // null list.
            if (cell == null)
            {
                return null;
            }

            var cellUniformId = cell.UniformId;
            if (cellUniformId == null)
            {
                return null;
            }

            // Cells whose IDs are equal once made relative on the FormInstance axis share one
            // list; it is created empty with IsUserCustomList set and is never filled here.
            IUniformId relativeCellUniformId = cellUniformId.CreateRelativeId(FormsetUniformIdAxis.FormInstance);
            ICellValueSelectionList modifiedList;
            if (!_modifiedLists.TryGetValue(relativeCellUniformId, out modifiedList))
            {
                modifiedList = new CellValueSelectionList { IsUserCustomList = true };
                _modifiedLists.Add(relativeCellUniformId, modifiedList);
            }
            return modifiedList;
        }

        private static IEnumerable<CellValueItem> CreateItemsFromTable(ITable table, DropTable dropTable)
        {
            // A named return column must exist in the table, compared case-insensitively, or no
            // items are produced; a numeric return column is not range-checked here.
            StringOrInt returnCol = new StringOrInt(dropTable.ReturnColumn);
            if (returnCol.IsString && !table.ColumnNames.Any(x => x.EqualsIgnoreCase(returnCol.AsString)))
            {
                return Enumerable.Empty<CellValueItem>();
            }

            // With no display columns configured, every column from 1 to NumCols is shown.
            var displayCols = dropTable.DisplayColumns.Select(x => new StringOrInt(x));
            if (displayCols == null || !displayCols.Any())
            {
                var ord = new List<int>();
                for (var i = 1; i <= table.NumCols; ++i)
                {
                    ord.Add(i);
                }
                displayCols = ord.Select(x => new StringOrInt(x));
            }
            List<CellValueItem> list = new List<CellValueItem>();
            // Table rows and columns are addressed from 1.
            for (var i = 1; i <= table.NumRows; i++)
            {
                var item = new CellValueItem();
                List<string> displayValues = new List<string>();
                foreach (var col in displayCols)
                {
                    string displayVal = col.GetTableElement(table, i);
                    displayValues.Add(displayVal);
                }
                // Display cells are joined by two spaces, so columns "A" and "B" give "A  B". The
                // value comes from the return column and is trimmed; the display text is not
                // trimmed.
                var display = String.Join("  ", displayValues);
                item.DisplayText = display;
                item.Value = returnCol.GetTableElement(table, i).Trim();
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Wraps a string so that we can differentiate between a string value or an int value.
        /// </summary>
        private class StringOrInt
        {
            /// <summary>
            /// Null or whitespace means column 1, and a positive integer means that column index.
            /// Anything else, including "0" or "-3", is kept as a column name. Example: "2" gives
            /// index 2, "Code" gives a name, "" gives index 1.
            /// </summary>
            public StringOrInt(string value)
            {
                int intVal = 0;
                if (string.IsNullOrWhiteSpace(value))
                {
                    intVal = 1;
                }
                else
                {
                    Int32.TryParse(value, out intVal);
                }
                if (intVal > 0)
                {
                    IsInt = true;
                    _value = intVal;
                }
                else
                {
                    IsString = true;
                    _value = value;
                }
            }

            public StringOrInt(int intVal)
            {
                IsInt = true;
                _value = intVal;
            }

            public bool IsString { get; private set; }

            public bool IsInt { get; private set; }

            /// <summary>
            /// Valid only when IsString; the cast fails for an int value.
            /// </summary>
            public string AsString
            {
                get { return (string)_value; }
            }

            public int AsInt
            {
                get { return (int)_value; }
            }

            /// <summary>
            /// Calls the index or the name overload of GetElement, depending on how the column was
            /// given.
            /// </summary>
            public string GetTableElement(ITable table, int row)
            {
                if (IsInt)
                {
                    return table.GetElement(row, AsInt).Value.AsString;
                }
                else
                {
                    return table.GetElement(row, AsString).Value.AsString;
                }
            }

            private object _value = 0;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs once; it drops the form and both subscriptions, while the cached lists and the
        /// static payer cache are kept.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _form = null;
                if (_updatePayerManagerSubscription != null)
                {
                    _updatePayerManagerSubscription.Dispose();
                    _updatePayerManagerSubscription = null;
                }
                if (_metadataChangedDisp != null)
                {
                    _metadataChangedDisp.Dispose();
                    _metadataChangedDisp = null;
                }
            }


            _disposed = true;
        }
    }
}
