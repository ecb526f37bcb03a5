/*
 * Turns a sheet's presentation into the row heights and column widths of a matrix layout,
 * repeating each expandable section once per record of the array it is bound to. The constructor
 * calls RebuildSectionData, which sorts the sheet's expandable sections by start, binds each
 * section's cursor to its array, and caches one SectionData per section id. Each SectionData is
 * placed in the row span list or the column span list, and every span is then given a section
 * number. Cursor changes call UpdateSectionData, which recomputes positions and the scroll window
 * from the spans already built. Both methods raise Changed, and _isUpdating stops them from
 * running inside each other. RowHeights and ColumnWidths are lazy iterators that walk the formats
 * and spans together. They use a flag set on recalculation to refresh sections that show no
 * records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	/// The sheet size is fixed. Rows and columns inside a vertical or horizontal section are
	/// emitted once per visible record, so the output numbering runs ahead of the source numbering.
	/// </summary>
	public class SheetDimensionAdapter : IMatrixLayoutDimensions, IHasExpandedSections
	{
		/// <summary>
		/// Holds the layout state of one expandable section: where it starts, how many rows or
		/// columns make up one record (Stride), and which window of records is shown. Instances are
		/// cached by section id and reused across rebuilds, so StartSectionPos keeps its scroll
		/// position. Attach rebinds the section and the cursor.
		/// </summary>
		public class SectionData : IIdentifiable<string>, IExpandedSection, IDisposable
		{
			private ISheetSection _section;
			private ISheetSectionCursor _cursor;


			/// <summary>
			/// StartIndex is the section's source row or column. RealStart is the running position
			/// set during layout. Stride is the number of rows or columns that one record occupies.
			/// </summary>
			public int StartIndex;
			public int RealStart;
			public int Stride;
			/// <summary>
			/// The 1-based section position of the first shown record. A new section starts at 1,
			/// and the layout methods clamp it so the window stays within the records.
			/// </summary>
			public int StartSectionPos { get; set; }

			private int _visibleRecords;

			/// <summary>
			/// This count is clamped between the section's MinVisibleRecords and MaxVisibleRecords.
			/// Zero makes the enumerators emit one forced placeholder record.
			/// </summary>
			public int VisibleRecords
			{
				get { return _visibleRecords; }
				internal set { _visibleRecords = value; }
			}

			private IDisposable _boundArraySubscription;
			private IDisposable _activeRecordSubscription;

            public SectionData(SheetDimensionAdapter owner, string name)
            {
				this.Owner = owner;
				this.Name = name;
                StartSectionPos = 1;
			}

			public string Name { get; private set; }
			public SheetDimensionAdapter Owner { get; private set; }


			/// <summary>
			/// Reads the cursor directly, so Attach must have been called first; otherwise _cursor
			/// is null.
			/// </summary>
			public int NumRecords
			{
				get { return _cursor.RecordCount; }
			}

			public ISheetSectionCursor Cursor
			{
				get { return _cursor; }
			}

		    public int ActiveSectionPos
		    {
		        get { return this._cursor.ActiveSectionPos; }
		        set { this._cursor.ActiveSectionPos = value; }
		    }

		    public string ActiveRecordName
		    {
		        get { return this._cursor.Id; }
		    }

		    /// <summary>
		    /// Each notification carries this SectionData rather than the cursor, so a listener
		    /// learns which section changed.
		    /// </summary>
		    public IObservable<IExpandedSection> Updated
			{
				get
				{
					// Both streams run for the cursor's life, so each change is passed on as it
					// comes.
					return _cursor.ActiveRecordUpdated.Merge(_cursor.RecordCountUpdated).Select(c => this);
				}
			}

			/// <summary>
			/// Sorts on the first bound table cell in the section's range that has a column whose
			/// name begins with the given prefix. FirstOrDefault on no match yields the default
			/// pair with key 0, and the check below filters that out. Row numbers 1..NumRows are
			/// ordered by that column's element values, and the resulting list of row numbers is
			/// handed to the cursor. For example, values b, a, c give the order [2, 1, 3]. The
			/// method returns after the first such table.
			/// </summary>
			public void Sort()
			{
				foreach (var cell in Owner.GetCellsInSection(this))
				{

					if (cell.BoundCellId != null)
					{
						var boundCell = Owner.GetBoundCell(cell.BoundCellId);

						if (boundCell.CalculatedValue.IsTable)
						{
							ITable table = boundCell.CalculatedValue.AsTable;

							int sortColumn = table.ColumnNames.WithIndex(1).FirstOrDefault(c => c.Value.StartsWith("arrWkstDescrip")).Key;

							if (sortColumn > 0)
							{
								var sortOrder = (from rownum in Enumerable.Range(1, table.NumRows)
												 select Tuple.Create(rownum, table.GetElement(rownum, sortColumn)))
                                                .OrderBy(p => p.Item2.Value)
                                                .Select(p2 => p2.Item1)
                                                .ToList();

								_cursor.SetSortOrder(sortOrder);
								return;
							}
						}
					}
				}
			}

            /// <summary>
            /// The new subscriptions are made before the old ones are disposed, so a reused section
            /// keeps exactly one pair of handlers. Both handlers funnel into the owner's
            /// UpdateSectionData.
            /// </summary>
            internal void Attach(ISheetSection section, ISheetSectionCursor cursor)
			{
				_section = section;
				_cursor = cursor;

				var boundArraySubscription = _cursor.RecordCountUpdated.Subscribe(RecordCountUpdated);
				var activeRecordSubscription = _cursor.ActiveRecordUpdated.Subscribe(ActiveRecordUpdated);

				if (_boundArraySubscription != null)
				{
					_boundArraySubscription.Dispose();
				}

				if (_activeRecordSubscription != null)
				{
					_activeRecordSubscription.Dispose();
				}

				_boundArraySubscription = boundArraySubscription;
				_activeRecordSubscription = activeRecordSubscription;
			}

			/// <summary>
			/// The argument is ignored; any change relays out every section. Calls that arrive
			/// while the owner is already updating are dropped by the owner's _isUpdating guard.
			/// </summary>
			public void RecordCountUpdated(ISheetSectionCursor updatedCursor)
			{
				Owner.UpdateSectionData();
			}

			public void ActiveRecordUpdated(ISheetSectionCursor updatedCursor)
			{
				Owner.UpdateSectionData();
			}

			public string Id
			{
				get { return Name; }
			}

			public ISheetSection Section
			{
				get { return _section; }
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private bool _disposed;
			/// <summary>
			/// Disposes only the two cursor subscriptions and never the cursor itself. _disposed is
			/// set only on the disposing path, so a second Dispose call does nothing.
			/// </summary>
			private void Dispose(bool disposing)
			{
				if (!this._disposed)
				{
					if (disposing)
					{
                        if (_boundArraySubscription != null)
                        {
                            _boundArraySubscription.Dispose();
                        }

                        if (_activeRecordSubscription != null)
                        {
                            _activeRecordSubscription.Dispose();
                        }

						_disposed = true;
					}
				}
			}

		}

		/// <summary>
		/// SectionNumber is assigned after each rebuild, counting 1, 2, 3… per axis over all spans,
		/// including the null gaps between sections.
		/// </summary>
		public class SectionDataSpan : ValueSpan<SectionData>
		{
			public SectionDataSpan(int start, int length, SectionData value) : base(start, length, value)
			{
			}

            public int SectionNumber { get; set; }
    }

		public class SectionDataSpans : SpanList<SectionData>
		{
			protected override IList<IValueSpan<SectionData>> InternalSpanList
			{
				get { return _spanList; }
			}

			private readonly IList<IValueSpan<SectionData>> _spanList = new List<IValueSpan<SectionData>>();


			/// <summary>
			/// Adjacent spans merge when both are gaps (null) or when they hold sections with the
			/// same name. For example, the two null pieces left around a removed section join into
			/// one gap.
			/// </summary>
			protected override bool CanCombineItems(SectionData value1, SectionData value2)
			{
				if (value1 == null || value2 == null)
				{
					return value2 == value1;
				}

				return value1.Name == value2.Name;
			}

			protected override IValueSpan<SectionData> CreateSpan(int start, int length, SectionData value)
			{
				return new SectionDataSpan(start, length, value);
			}
		}

		private readonly ISheetPresentation _sheet;
		private readonly ISheetSectionCursorProvider _sectionCursorProvider;
		private readonly ICalcModelAdaptor _calcModelAdaptor;
		private readonly IRowColVisibilityResolver _rowColVisibilityResolver;

		/// <summary>
		/// Raised after RebuildSectionData, after UpdateSectionData and whenever
		/// ShowHiddenRowsAndColumns is set.
		/// </summary>
		private readonly Subject<IMatrixLayoutDimensions> _changed;
		private readonly SectionDataSpans _rowSectionSpans = new SectionDataSpans();
		private readonly SectionDataSpans _colSectionSpans = new SectionDataSpans();
		/// <summary>
		/// Keyed by section id, and filled on demand through CreateSectionData. A SectionData's
		/// Name is therefore its section's Id.
		/// </summary>
		private readonly IItemProvider<string, SectionData> _sectionData;

		/// <summary>
		/// Reentrancy guard shared by RebuildSectionData and UpdateSectionData. Cursor
		/// notifications raised while a pass runs, including those raised from Changed handlers,
		/// are ignored.
		/// </summary>
		private bool _isUpdating;
		/// <summary>
		/// Set on every recalculation. It is cleared only by an enumerator that finds a section
		/// with zero visible records and refreshes it.
		/// </summary>
		private bool _hasBeenRecalculated;

		/// <summary>
		/// _changed and _sectionData must exist before RebuildSectionData, which uses both. The
		/// rebuild's Changed notification fires before any caller could have subscribed.
		/// </summary>
		public SheetDimensionAdapter(ISheetPresentation sheet, ISheetSectionCursorProvider sectionCursorProvider, ICalcModelAdaptor calcModelAdaptor, IRowColVisibilityResolver rowColVisibilityResolver)
		{
            UsePrintTheseRows = false;
			_sectionData = new DictionaryItemProvider<string, SectionData>(CreateSectionData);
			_sheet = sheet;
			_sectionCursorProvider = sectionCursorProvider;
			_calcModelAdaptor = calcModelAdaptor;
			_rowColVisibilityResolver = rowColVisibilityResolver;
            _recalcSubscription = _calcModelAdaptor.Recalculated.Subscribe(ToggleUpdateSectionData);
			_changed = new Subject<IMatrixLayoutDimensions>();

			RebuildSectionData();
		}

	    /// <summary>
	    /// Does no layout work; it only marks that the next RowHeights or ColumnWidths pass may
	    /// refresh sections that show nothing.
	    /// </summary>
	    private void ToggleUpdateSectionData(UnusedType unusedType)
	    {
			_hasBeenRecalculated = true;
	    }

	    private SectionData CreateSectionData(string sectionName)
		{
			return new SectionData(this, sectionName);
		}

		/// <summary>
		/// RebuildSectionData fills 0..int.MaxValue with a null span, so First finds a span for any
		/// non-negative row. The result is null outside sections, while sectionNum still gives that
		/// gap's number.
		/// </summary>
		private SectionData GetRowSectionDataFromPresentationRow(int row, out int sectionNum)
		{
			SectionDataSpan first = (SectionDataSpan)_rowSectionSpans.Spans.First(vs => vs.Contains(row));
			sectionNum = first.SectionNumber;
			return first.Value;
		}

        private SectionData GetColSectionDataFromPresentationCol(int col, out int sectionNum)
        {
            SectionDataSpan first = (SectionDataSpan)_colSectionSpans.Spans.FirstOrDefault(vs => vs.Contains(col));
            sectionNum = first.SectionNumber;
            return first.Value;
        }

		public IEnumerable<IMatrixCellPresentation> GetCellsInSection(SectionData data)
		{
			MatrixRange sectionRange = GetSectionRange(data);

			return _sheet.SpreadsheetCells.ItemsInRange(sectionRange);
		}

		/// <summary>
		/// size is records times stride; for example, 3 records with a stride of 2 cover 6 rows or
		/// columns. A vertical section begins at row StartIndex in the sheet's first column. A
		/// horizontal section begins at column StartIndex in the first row.
		/// </summary>
		public MatrixRange GetSectionRange(SectionData data)
		{
			MatrixRange range = _sheet.SpreadsheetCells.Range;

			int size = data.NumRecords * data.Stride;

			if (data.Section.Orientation == SectionOrientation.Vertical)
			{


				return MatrixRange.Create(MatrixPos.Create(data.StartIndex, range.Column1), range.NumCols, size);
			}

			return MatrixRange.Create(MatrixPos.Create(range.Row1, data.StartIndex), size, range.NumRows);
		}

		/// <summary>
		/// Returns the resolved backing cell, or null when ResolveBackingCell returns null.
		/// </summary>
		public ICell GetBoundCell(IUniformId location)
		{
			ICell retVal;
            return _calcModelAdaptor.ResolveBackingCell(location, out retVal) != null ? retVal : null;
		}

		/// <summary>
		/// Both out values are section numbers of spans, which matches the first part of the
		/// RowColId built by the enumerators.
		/// </summary>
		public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos pos, int recordNum = 0)
		{
			int row;
			SectionData rowSectionData = GetRowSectionDataFromPresentationRow(pos.Row, out row);

			int col;
            SectionData colSectionData = GetColSectionDataFromPresentationCol(pos.Column, out col);

			if (rowSectionData != null && colSectionData != null)
			{
				throw new NotSupportedException("Cannot combine expanding rows and expanding columns in the same sheet");
			}

			// Positions inside a section get a record number of at least 1, and positions outside
			// get 0. For example, with the default recordNum of 0, a row inside a section gets
			// record 1 and its column gets 0.
			int actualRecordNum = rowSectionData != null ? Math.Max(recordNum, 1) : 0;


		    int actualColRecordNum = colSectionData != null ? Math.Max(recordNum, 1) : 0;

			return new ViewPosId(new RowColId(row, pos.Row, actualRecordNum), new RowColId(col, pos.Column, actualColRecordNum));
		}

		/// <summary>
		/// Rebuilds both span lists from the sheet's current sections. It sorts them by Start and
		/// walks them with curStartRow, the running expanded position.
		/// </summary>
		private void RebuildSectionData()
		{
			if (_isUpdating)
			{
				return;
			}

			_isUpdating = true;

			_rowSectionSpans.Clear();
			// Start with the whole axis as one gap so lookups never fall outside a span; sections
			// are then written over it.
			_rowSectionSpans.SetSpan(0, int.MaxValue, null);
			_colSectionSpans.Clear();
			_colSectionSpans.SetSpan(0, int.MaxValue, null);

			int curStartRow = 0;
			ISheetSection prevSection = null;
		    foreach (var section in _sheet.ExpandableSections.Items.OrderBy(item => item.Start))
		    {
                SheetSectionCursor cursor = _sectionCursorProvider.GetCursor(section.ActiveRecordName);

                // The first section sets the running position to its own start.
                if (curStartRow == 0)
                {
                    curStartRow = section.Start;
                }

                if (prevSection == null)
                {
                    prevSection = section;
                }
                else
                {
                    // Adds the distance from the previous section's start, minus one. For example,
                    // a section at 5 with 3 records leaves curStartRow at 8, and a next section at
                    // 10 moves it to 8 + (10 - 5 - 1) = 12.
                    curStartRow += section.Start - prevSection.Start - 1;
                    prevSection = section;
                }

                // Binding comes before GetSectionData and the NumRecords reads below, so the
                // record count reflects this section's array.
                cursor.BindPrimaryArray(_calcModelAdaptor, section.BoundArray);


				SectionData data = GetSectionData(section, cursor);
				if (section.SectionType == SheetSectionType.Detail)
				{
					// Keeps the window from starting past the last full window. For example, with
					// 10 records and a maximum of 4 visible the limit is 7: a saved position of 3
					// stays 3, and a saved position of 9 becomes 7.
					int curStartRecord = Math.Min(Math.Max(1, cursor.RecordCount - section.MaxVisibleRecords + 1), data.StartSectionPos);

					int numVisibleRecords = 0;
					int recordNum = 1;
					// The loop runs NumRecords times. It counts the records whose first row or
					// column, at section.Start, is not hidden for that record number.
					for (int i = curStartRow; i < curStartRow + data.NumRecords; i++)
					{
						if (!GetIsHidden(section.Orientation == SectionOrientation.Vertical ? MatrixAxis.Row : MatrixAxis.Col, section.Start, recordNum))
						{
							numVisibleRecords++;
						}
						recordNum++;
					}

					data.RealStart = curStartRow;
					data.StartIndex = section.Start;
					data.Stride = section.Stride;
					data.StartSectionPos = curStartRecord;
					data.VisibleRecords = Math.Max(section.MinVisibleRecords, Math.Min(section.MaxVisibleRecords, numVisibleRecords));
				}
				else
				{
					data.RealStart = curStartRow;
					data.StartIndex = section.Start;
					data.Stride = section.Stride;
					data.StartSectionPos = 1;
					data.VisibleRecords = 1;
				}

			    if (section.Orientation == SectionOrientation.Vertical)
			    {
			        // Vertical sections go into the row spans and horizontal ones into the column
			        // spans; the enumerators read each axis from its own list.
			        _rowSectionSpans.SetSpan(data.StartIndex, data.Stride, data);
			    }
			    else
			    {
			        // The span covers the section's source rows or columns (StartIndex, Stride),
			        // not its expanded size.
			        _colSectionSpans.SetSpan(data.StartIndex, data.Stride, data);
			    }

                 // Advances by the full record count, or by 1 when nothing is visible.
                 curStartRow += data.VisibleRecords == 0 ? 1 : data.NumRecords;
            }

		    // Numbers spans in the order Spans yields them, counting gaps too. For example, gap,
		    // section, gap become 1, 2, 3.
		    int currentSectionNumber = 1;

		    foreach (SectionDataSpan spanValue in _rowSectionSpans.Spans)
		    {
		        spanValue.SectionNumber = currentSectionNumber++;
		    }

		    currentSectionNumber = 1;

            foreach (SectionDataSpan spanValue in _colSectionSpans.Spans)
            {
                spanValue.SectionNumber = currentSectionNumber++;
            }

            // The notification is raised while _isUpdating is still true, so cursor updates
            // triggered by subscribers are not acted on.
            _changed.OnNext(this);
			_isUpdating = false;
		}

		/// <summary>
		/// Recomputes positions and scroll windows for the sections already in the spans. Unlike a
		/// rebuild, it does not query the sheet's sections again or rebind cursors. The window is
		/// moved so that the active record stays inside it.
		/// </summary>
		private void UpdateSectionData()
		{
			if (_isUpdating)
			{
				return;
			}

			_isUpdating = true;
			int curStartRow = 0;

		    ISheetSection prevSection = null;

		    foreach (var kvp in _rowSectionSpans.Spans.OrderBy(s => s.Start))
		    {
		        SectionData data = kvp.Value;

		        if (data != null)
		        {
		            ISheetSection section = data.Section;

 		            if (curStartRow == 0)
		            {
		                curStartRow = section.Start;
		            }

		            if (prevSection == null)
		            {
		                prevSection = section;
		            }
		            else
		            {
		                curStartRow +=  section.Start - prevSection.Start - 1;
		                prevSection = section;
                    }

                    if (section.SectionType == SheetSectionType.Detail)
		            {
		                // The window is first taken as the saved start, limited to the last full
		                // window. If the active record lies before it, the window moves up to that
		                // record.
		                int newStartRecord = Math.Max(1, data.NumRecords - section.MaxVisibleRecords + 1);
		                int startRecord = Math.Min(newStartRecord, data.StartSectionPos);
		                if (data.ActiveSectionPos < startRecord)
		                {
		                    startRecord = data.ActiveSectionPos;
		                }

		                int numVisibleRecords = 0;
		                int recordNum = 1;
		                for (int i = curStartRow; i < curStartRow + data.NumRecords; i++)
		                {
		                    if (!GetIsHidden(section.Orientation == SectionOrientation.Vertical ? MatrixAxis.Row : MatrixAxis.Col, section.Start, recordNum))
		                    {
		                        numVisibleRecords++;
		                    }
		                    recordNum++;
		                }
		                numVisibleRecords = Math.Max(section.MinVisibleRecords, Math.Min(section.MaxVisibleRecords, numVisibleRecords));


		                data.RealStart = curStartRow;
		                // If the active record lies past the window's end, the window moves down
		                // so the active record is last. For example, with 10 records, 4 visible, a
		                // start of 1 and active record 6, the end is 4, so the start becomes 6 - 4
		                // + 1 = 3.
		                int numRowsVisible = startRecord + numVisibleRecords - 1;
		                if (data.ActiveSectionPos > numRowsVisible)
		                {
		                    startRecord = data.ActiveSectionPos - numVisibleRecords + 1;
		                }

		                // Caps the start at the last full window (7 in the example above) so the
		                // window never runs past the final record.
		                if (startRecord > newStartRecord)
		                {
		                    startRecord = newStartRecord;
		                }

		                data.StartIndex = section.Start;
		                data.Stride = section.Stride;
		                data.StartSectionPos = startRecord;
		                data.VisibleRecords = numVisibleRecords;
		            }
		            else
		            {
		                data.RealStart = curStartRow;
		                data.StartIndex = section.Start;
		                data.Stride = section.Stride;
		                data.StartSectionPos = 1;
		                data.VisibleRecords = 1;
		            }

		            curStartRow += data.VisibleRecords == 0 ? 1 : data.NumRecords;
		        }
		    }

            // Column sections track their own running position, starting again from zero.
            curStartRow = 0;

            prevSection = null;

            foreach (var kvp in _colSectionSpans.Spans.OrderBy(s => s.Start))
            {
                SectionData data = kvp.Value;

                if (data != null)
                {
                    ISheetSection section = data.Section;


                    if (curStartRow == 0)
                    {
                        curStartRow = section.Start;
                    }

                    if (prevSection == null)
                    {
                        prevSection = section;
                    }
                    else
                    {
                        curStartRow += section.Start - prevSection.Start - 1;
                        prevSection = section;
                    }

                    if (section.SectionType == SheetSectionType.Detail)
                    {
                        // The window is computed as for rows, except that no cap at the last full
                        // window follows the move to the active record.
                        int startRecord = Math.Min(Math.Max(1, data.NumRecords - section.MaxVisibleRecords + 1), data.StartSectionPos);
                        if (data.ActiveSectionPos < startRecord)
                        {
                            startRecord = data.ActiveSectionPos;
                        }


                        int numVisibleRecords = 0;
                        int recordNum = 1;
                        for (int i = curStartRow; i < curStartRow + data.NumRecords; i++)
                        {
                            if (!GetIsHidden(section.Orientation == SectionOrientation.Vertical ? MatrixAxis.Row : MatrixAxis.Col, section.Start, recordNum))
                            {
                                numVisibleRecords++;
                            }
                            recordNum++;
                        }
                        numVisibleRecords = Math.Max(section.MinVisibleRecords, Math.Min(section.MaxVisibleRecords, numVisibleRecords));


                        data.RealStart = curStartRow;
                        int numRowsVisible = startRecord + numVisibleRecords - 1;
                        if (data.ActiveSectionPos > numRowsVisible)
                        {
                            startRecord = data.ActiveSectionPos - numVisibleRecords + 1;
                        }



                        data.StartIndex = section.Start;
                        data.Stride = section.Stride;
                        data.StartSectionPos = startRecord;
                        data.VisibleRecords = numVisibleRecords;
                    }
                    else
                    {
                        data.RealStart = curStartRow;
                        data.StartIndex = section.Start;
                        data.Stride = section.Stride;
                        data.StartSectionPos = 1;
                        data.VisibleRecords = 1;
                    }

                    curStartRow += data.VisibleRecords == 0 ? 1 : data.NumRecords;
                }
            }


            _changed.OnNext(this);
			_isUpdating = false;
		}

		/// <summary>
		/// Because the cache is keyed by section id, a section that survives a rebuild keeps its
		/// window. Attach swaps in the new cursor and the new section.
		/// </summary>
		private SectionData GetSectionData(ISheetSection section, SheetSectionCursor cursor)
		{
			bool created;
			SectionData data = _sectionData.GetOrCreateItem(section.Id, out created);
			data.Attach(section, cursor);

			return data;
		}

        /// <summary>
        /// Consulted only by the GetIsHidden overload that takes a default state, and only for
        /// rows.
        /// </summary>
        public bool UsePrintTheseRows { get; set; }

		public int NumRows
		{
			get { return SpreadsheetConstants.ExcelSpreadsheetHeight; }
		}

		public int NumCols
		{
			get { return SpreadsheetConstants.ExcelSpreadsheetWidth; }
		}

		/// <summary>
		/// Setting this raises Changed even when the value is unchanged. While true, both
		/// GetIsHidden overloads report nothing hidden, and forced placeholder records keep their
		/// size.
		/// </summary>
		public bool ShowHiddenRowsAndColumns
		{
			get { return _showHiddenRowsAndColumns; }
			set
			{
			    _showHiddenRowsAndColumns = value;

			    _changed.OnNext(this);
			}
		}

	    /// <summary>
	    /// srcIndex is the source row and index is the emitted row number. subtractIndex counts the
	    /// extra rows added by expansion so far, which maps an emitted row back to its source
	    /// format.
	    /// </summary>
	    public IEnumerable<RowColDimension> RowHeights
		{
			get
			{
                var formatEnum = _sheet.RowFormats.GetFormats(1, -1).GetEnumerator();
                var rowSectionEnum = _rowSectionSpans.Spans.GetEnumerator();

                int srcIndex = 1;
                int index = 1;
                int subtractIndex = 0;

                // After a rebuild the first span is the gap starting at 0.
                rowSectionEnum.MoveNext();

                SectionDataSpan currentRowSection = rowSectionEnum.Current as SectionDataSpan;

                while (currentRowSection != null && formatEnum.MoveNext())
                {

                    // Only one step forward is needed, because the spans cover the axis
                    // contiguously and srcIndex advances by at most one span per pass.
                    if (!currentRowSection.Contains(srcIndex))
                    {
                        rowSectionEnum.MoveNext();
                        currentRowSection = rowSectionEnum.Current as SectionDataSpan;
                    }

                    int sectionNumber = currentRowSection.SectionNumber;

                    var rowSection = currentRowSection.Value;


                    if (rowSection != null)
                    {
                        // A refresh deferred from recalculation. It relays out every section while
                        // the enumeration is running, and the SectionData is updated in place, so
                        // the values read below are current.
                        if (_hasBeenRecalculated && rowSection.VisibleRecords == 0)
                        {
                            UpdateSectionData();
                            _hasBeenRecalculated = false;
                        }

                        // Collects Stride formats: the current one plus Stride - 1 more. The outer
                        // loop's MoveNext then supplies the row after the block. For example, a
                        // stride of 3 takes the formats of rows srcIndex to srcIndex + 2.
                        RowFormat[] blk = new RowFormat[rowSection.Stride];

                        for (int i = 0; i < rowSection.Stride; i++)
                        {
                            blk[i] = formatEnum.Current;

                            if (i + 1 < rowSection.Stride)
                            {
                                formatEnum.MoveNext();
                            }
                        }

                        int iterations = rowSection.VisibleRecords;
                        // Zero visible records count as one. For example, 4 visible records with a
                        // stride of 2 add (4 - 1) * 2 = 6 extra rows.
                        subtractIndex += (Math.Max(rowSection.VisibleRecords, 1) - 1)*rowSection.Stride;
                        
                        bool forcedRecord = false;
                        // A section with nothing visible still emits one block for record 1, so
                        // its rows keep an identity. That block has zero size unless hidden rows
                        // are shown.
                        if (iterations == 0)
                        {
                            iterations = 1;
                            forcedRecord = true;
                        }

                        for (int i = 0; i < iterations; i++)
                        {
                            for (int j = 0; j < rowSection.Stride; j++)
                            {
                                // A detail section shows positions StartSectionPos,
                                // StartSectionPos + 1, and so on, for example 3..6 for a start of
                                // 3 with 4 visible. Other sections repeat the active position. The
                                // cursor maps each position to a record number.
                                int sectionRow = rowSection.Section.SectionType == SheetSectionType.Detail ? i + rowSection.StartSectionPos : rowSection.ActiveSectionPos;

                                int christ = forcedRecord ? 1 : rowSection.Cursor.SectionPosToRecord(sectionRow);

                                RowColDimension r = new RowColDimension()
                                {
                                    Size = (forcedRecord && !ShowHiddenRowsAndColumns) || GetIsHidden(MatrixAxis.Row, srcIndex + j, christ ) ? Dimension.Zero : blk[j].Height,
                                    Id = new RowColId(sectionNumber, srcIndex + j, christ ),
                                    RowColNumber = index++
                                };

                                yield return r;
                            }
                        }

                        // srcIndex moves by one stride per section, however many records were
                        // emitted, so it keeps following the source rows.
                        srcIndex += rowSection.Stride;
                    }
                    else
                    {
                        // For example, after 6 extra rows, emitted row 20 reads the format of
                        // source row 14.
                        int curIndex = index++;
                        int adjustedIndex = curIndex - subtractIndex;

                        var rowFormat = _sheet.RowFormats.GetFormat<RowFormat>(adjustedIndex);

                        // The height is looked up by srcIndex, while the format comes from
                        // adjustedIndex.
                        var r = new RowColDimension()
                        {
                            Size = GetRowHeight(srcIndex, rowFormat),
                            Id = new RowColId(sectionNumber, srcIndex++, 0),
                            RowColNumber = curIndex
                        };

                        yield return r;
                    }
                }
            }
		}

		public IEnumerable<RowColDimension> ColumnWidths
		{
			get
			{
                var formatEnum = _sheet.ColFormats.GetFormats(1, -1).GetEnumerator();
                var colSectionEnum = _colSectionSpans.Spans.GetEnumerator();

				int srcIndex = 1;
				int index = 1;
			    int subtractIndex = 0;

			    colSectionEnum.MoveNext();

                SectionDataSpan currentColSection = colSectionEnum.Current as SectionDataSpan;

                // Columns follow the same walk as RowHeights, using the column spans, column
                // formats and widths.
                while (currentColSection != null && formatEnum.MoveNext())
                {

                    if (!currentColSection.Contains(srcIndex))
                    {
                        colSectionEnum.MoveNext();
                        currentColSection = colSectionEnum.Current as SectionDataSpan;
                    }

                    int sectionNumber = currentColSection.SectionNumber;

                    var colSection = currentColSection.Value;

                    if (colSection != null)
                    {
                        if (_hasBeenRecalculated && colSection.VisibleRecords == 0)
                        {
                            UpdateSectionData();
                            _hasBeenRecalculated = false;
                        }

                        ColFormat[] blk = new ColFormat[colSection.Stride];

                        for (int i = 0; i < colSection.Stride; i++)
                        {
                            blk[i] = formatEnum.Current;
                            // As for rows, the last MoveNext is skipped because the outer loop
                            // advances again.
                            if (i + 1 < colSection.Stride)
                            {
                                formatEnum.MoveNext();
                            }
                        }

                        int iterations = colSection.VisibleRecords;
                        subtractIndex += (Math.Max(colSection.VisibleRecords, 1) - 1)*colSection.Stride;

                        bool forcedRecord = false;
                        if (iterations == 0)
                        {
                            iterations = 1;
                            forcedRecord = true;
                        }

                        for (int i = 0; i < iterations; i++)
                        {
                            for (int j = 0; j < colSection.Stride; j++)
                            {
                                int sectionCol = colSection.Section.SectionType == SheetSectionType.Detail ? i + colSection.StartSectionPos : colSection.ActiveSectionPos;

                                int christ = forcedRecord ? 1 : colSection.Cursor.SectionPosToRecord(sectionCol);
                                RowColDimension r = new RowColDimension()
                                {
                                    Size = (forcedRecord && !ShowHiddenRowsAndColumns) || GetIsHidden(MatrixAxis.Col, srcIndex + j, christ) ? Dimension.Zero : blk[j].Width,
                                    Id = new RowColId(sectionNumber, srcIndex + j, christ),
                                    RowColNumber = index++
                                };

                                yield return r;
                            }
                        }
                        srcIndex += colSection.Stride;
                    }
                    else
                    {
                        // For plain columns the adjusted index is used both for the format and for
                        // the width lookup.
                        int curIndex = index++;
                        int adjustedIndex = curIndex - subtractIndex;

                        var colFormat = _sheet.ColFormats.GetFormat<ColFormat>(adjustedIndex);

                        var c = new RowColDimension()
                        {
                            Size = GetColWidth(adjustedIndex, colFormat),
                            Id = new RowColId(sectionNumber, srcIndex++, 0),
                            RowColNumber = curIndex
                        };

                        yield return c;
                    }
                }
			}
		}

		/// <summary>
		/// Visibility is resolved per record; without a resolver, nothing is hidden.
		/// </summary>
		private bool GetIsHidden(MatrixAxis axis, int index, int record)
		{
			if (ShowHiddenRowsAndColumns)
			{
				return false;
			}

            return _rowColVisibilityResolver != null && !_rowColVisibilityResolver.GetIsVisible(axis, index, record);
		}

		/// <summary>
		/// Checks are made in this order: the print-these-rows column, then the resolver without a
		/// record number, then the format's own Hidden flag when there is no resolver.
		/// </summary>
		private bool GetIsHidden(MatrixAxis axis, int index, bool defaultState)
		{
			if (ShowHiddenRowsAndColumns)
			{
				return false;
			}

            // For rows below the PrintTheseRows position, reads the cell on this row in that
            // position's column. A resolved string of "0" hides the row.
            if (this.UsePrintTheseRows && axis == MatrixAxis.Row)
            {
                var pos = this._sheet.PrintTheseRows;
                if (!pos.Invalid && index > pos.Row)
                {
                    var printTheseRowsPos = MatrixPos.Create(index, pos.Column);
                    var cell = this._sheet.SpreadsheetCells.GetItem(printTheseRowsPos);
                    if (cell != null)
                    {
                        bool resolved;
                        var printTheseRows = this._calcModelAdaptor.ResolveEffectiveElement(cell.BoundCellId, 1, out resolved);
                        var unbound = printTheseRows.Value.AsString == "0";
                        if (unbound)
                        {
                            return true;
                        }
                    }
                }
            }

			if (_rowColVisibilityResolver == null)
			{
				return defaultState;
			}

			return !_rowColVisibilityResolver.GetIsVisible(axis, index);
		}

		/// <summary>
		/// Builds the cell id as a chain from the current formset to the current form, then to this
		/// sheet by name, then to the matrix cell at pos.
		/// </summary>
		private PortableId CreatePortableMatrixId(MatrixPos pos)
		{
			var formsetId = new PortableId(null, FormsetUniformIdAxis.CurrentFormset, null);
			var formId = new PortableId(formsetId, FormsetUniformIdAxis.CurrentForm, null);
			var sheetId = new PortableId(formId, FormsetUniformIdAxis.Sheet, _sheet.Name);

			return new PortableId(sheetId, FormsetUniformIdAxis.MatrixCell, pos);
		}

		/// <summary>
		/// Also records the hidden state on the format object, although that does not change the
		/// returned width. Metadata on the row-1 cell of this column can override the width, given
		/// in inches.
		/// </summary>
		private Dimension GetColWidth(int colNumber, ColFormat colFormat)
		{
            colFormat.IsCurrentlyHidden = GetIsHidden(MatrixAxis.Col, colNumber, colFormat.Hidden);
			ICell cell;
			PortableId portableId = CreatePortableMatrixId(MatrixPos.Create(1, colNumber));
			_calcModelAdaptor.ResolveBackingCell(portableId, out cell);

			if (cell != null && cell.Metadata.HasValue(StandardRuntimeMetadata.OverrideRowColSize))
			{
				return Dimension.FromInches(cell.Metadata.GetValue(StandardRuntimeMetadata.OverrideRowColSize).AsDouble);
			}

			return colFormat.DisplayWidth;
		}

		/// <summary>
		/// Same as GetColWidth but for rows: the override is read from the column-1 cell of this
		/// row, and the height comes from the format otherwise.
		/// </summary>
		private Dimension GetRowHeight(int rowNumber, RowFormat rowFormat)
		{
            rowFormat.IsCurrentlyHidden = GetIsHidden(MatrixAxis.Row, rowNumber, rowFormat.Hidden);

			ICell cell;
			PortableId portableId = CreatePortableMatrixId(MatrixPos.Create(rowNumber, 1));
			_calcModelAdaptor.ResolveBackingCell(portableId, out cell);

			if (cell != null && cell.Metadata.HasValue(StandardRuntimeMetadata.OverrideRowColSize))
			{
				return Dimension.FromInches(cell.Metadata.GetValue(StandardRuntimeMetadata.OverrideRowColSize).AsDouble);
			}

			return rowFormat.DisplayHeight;
		}

		/// <summary>
		/// A plain Subject that replays nothing, so subscribers see only later notifications.
		/// </summary>
		public IObservable<IMatrixLayoutDimensions> Changed
		{
			get { return _changed; }
		}

		/// <summary>
		/// Every SectionData created so far, taken from the cache.
		/// </summary>
		public IEnumerable<IExpandedSection> ExpandedSections
		{
            get { return _sectionData.Items; }
		}

		/// <summary>
		/// Only rows with a record number above 0 can match. A match requires the source row to
		/// fall in [StartIndex, StartIndex + Stride); for example, a section at 5 with a stride of
		/// 2 owns rows 5 and 6.
		/// </summary>
		public IExpandedSection GetExpandedSection(ViewPosId viewPos)
		{
            if(viewPos.RowPos.Record > 0)
            {
                return _sectionData.Items.Where(d => viewPos.RowPos.Index >= d.StartIndex && viewPos.RowPos.Index < d.StartIndex + d.Stride).FirstOrDefault();
            }

            return null;
		}

		/// <summary>
		/// Looks up by name, which is the section id used as the cache key.
		/// </summary>
		public IExpandedSection GetExpandedSection(string sectionName)
		{
			return _sectionData.GetItem(sectionName);
		}

		/// <summary>
		/// Tears down spans, the visibility resolver, every section's subscriptions and the
		/// recalculation subscription; an adapter made without a resolver has none to tear down.
		/// </summary>
		public void Clear()
		{
			_rowSectionSpans.Clear();
			_colSectionSpans.Clear();
			_rowColVisibilityResolver?.Dispose();

			// Disposing each section first stops its cursor notifications from calling
			// UpdateSectionData after the cache is emptied.
			_sectionData.Items.ForEach(sd => sd.Dispose());
            _sectionData.Clear();
            // After this call, recalculations no longer set _hasBeenRecalculated.
            _recalcSubscription.Dispose();
		}

        private IDisposable _recalcSubscription;
        private bool _showHiddenRowsAndColumns;
    }
}
