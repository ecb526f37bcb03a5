/*
 * Tracks the record count, active position and optional user sort order of one named sheet section
 * whose records come from a bound array cell. BindPrimaryArray resolves the cell id and subscribes
 * to both cell updates and recalculation notifications. A cell update refreshes the array and
 * stages a new count in _newRecordCount. Recalculated then commits that count to _recordCount and
 * publishes RecordCountUpdated only if it changed. The sort ordering pairs each record number with
 * its row association, so it can be realigned after rows are inserted or deleted. Dispose releases
 * both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout
{
	public class SheetSectionCursor : ISheetSectionCursor, IDisposable
	{
		public SheetSectionCursor(string name)
		{
			_activeSectionPos = 1;
			Id = name;

			// Implicit section without a record variable or array
			_newRecordCount = 1;
			// Staging 1 while the committed count is 0 means the first Recalculated call commits 1
			// and fires RecordCountUpdated.
			_recordCount = 0;
		}

		public string Id
		{
			get; private set;
		}

		public int RecordCount {
			get { return _recordCount; }
		}

		public bool CanAddRecords
		{
			get { return _array != null && _array.IsPrimaryDataArray; }
		}

		public bool CanDeleteRecords
		{
			get { return _array != null && _array.IsPrimaryDataArray; }
		}

		public bool DeleteRecord(int recordNum)
		{
			// Record numbers are 1-based; an out-of-range number returns false and leaves the
			// array untouched.
			if (_array != null && recordNum <= _array.NumRows && recordNum >= 1)
			{
				_array.DeleteRows(recordNum, 1);
				return true;
			}
			return false;
		}

		public bool AddRecord()
		{
			if (_array != null)
			{
				_array.InsertRows(_array.NumRows + 1, 1);
			}
			return false;
		}

		/// <summary>
		/// A valid order is a permutation of 1..NumRows: with 3 rows, {2,3,1} is accepted but
		/// {1,1,3} and {1,2,4} are rejected.
		/// </summary>
		public bool SetSortOrder(IList<int> recordNumbers)
		{
			// Is 'recordNumbers' actually a valid sort order?
			if (recordNumbers.Count != _array.NumRows ||
				recordNumbers.Distinct().Count() != recordNumbers.Count ||
				recordNumbers.Any(v => v < 1 || v > _array.NumRows))
			{
				return false;
			}

			// Keeping each record's row association lets UpdateSortOrdering find the same rows
			// again after their numbers shift.
			_sortOrdering = recordNumbers.Select(v => Tuple.Create(v, _array.RowAssociations.AssociatedRow(v))).ToList();
			return true;
		}

		public void BindPrimaryArray(ICalcModelAdaptor resolver, IUniformId id)
		{
			ICell cell;
			// Uses the backing cell's id when one resolves, otherwise the relative id; cell stays
			// null in the second case, so the count waits for the first cell update.
			var newId = resolver.ResolveBackingCell(id, out cell);
			if (newId != null)
				id = newId;
			else
				id = resolver.ResolveRelativeId(id);

			// Resubscribes only when the resolved id differs from the bound one; each new
			// subscription is taken before the old one is disposed.
			if (!_boundId.IsEqualTo(id))
			{
				var applicator = resolver.CreateCellObservable();
				applicator.StartWatching(new[] { id });
				var oldBoundCellSub = _boundCellUpdatedSubscription;
				_boundCellUpdatedSubscription = applicator.Subscribe(BoundArrayCellUpdated);
				if (oldBoundCellSub != null) oldBoundCellSub.Dispose();
				var oldRecalcSub = _recalculatedSubscription;
				_recalculatedSubscription = resolver.Recalculated.Subscribe(Recalculated);
				if (oldRecalcSub != null) oldRecalcSub.Dispose();

				if (cell != null)
				{
					UpdateRecordCountFromCell(cell);
					UpdateSortOrdering();
					// Layout will rebind on any watched cell recalcs, so this
					// will update the value if necessary, even if we don't
					// subscribe to the appropriate recalc notification.
					Recalculated(0);
				}
			}
			_boundId = id;
		}

		/// <summary>
		/// Staged counts take effect only when Recalculated runs; a non-array value clears the
		/// array and stages 0 records.
		/// </summary>
		private void UpdateRecordCountFromCell(ICell cell)
		{
			var variant = cell.Value.AsVariant;
			if (variant.IsCellDataArray() || variant.IsValueArray())
			{
				var wasConverted = false;
				_array = RuntimeValueProxy.ConvertToValueArray(variant, ref wasConverted);
				_newRecordCount = _array.NumRows;
			}
			else
			{
				_array = null;
				_newRecordCount = 0;
			}
		}

		private void UpdateSortOrdering()
		{
			if (_sortOrdering == null || _array == null)
			{
				return;
			}

			var currentAssociations = _array.RowAssociations;

			// Is the list of row associations still valid?
			var hasNewRows = false;
			// Fast path: if the count is unchanged and every stored record number still maps to
			// the same association, the order stands.
			if (_array.NumRows == _sortOrdering.Count)
			{
				foreach (var association in _sortOrdering)
				{
					if (!association.Item2.Equals(currentAssociations.AssociatedRow(association.Item1)))
						hasNewRows = true;
				}
				if (!hasNewRows) return;
			}

			// Table now contains some rows not represented in sortOrdering.
			// Add them to the end then omit any associations not in the dictionary.
			var newRowAssociations = new Dictionary<RowAssociation, int>();
			// Maps each current association to its row number; Dictionary.Add throws if two rows
			// share an association.
			for (var i = 1; i <= _array.NumRows; i++) {
				newRowAssociations.Add(_array.RowAssociations.AssociatedRow(i), i);
			}

			// Surviving rows keep their previous relative order under their new numbers, and each
			// match is removed, so only new rows remain in the map.
			var newSortOrdering = new List<Tuple<int, RowAssociation>>();
			// Reorder to match previous ordering first
			foreach (var association in _sortOrdering)
			{
				int rowNum;
				if (newRowAssociations.TryGetValue(association.Item2, out rowNum))
				{
					newSortOrdering.Add(Tuple.Create(rowNum, association.Item2));
					newRowAssociations.Remove(association.Item2);
				}
			}

			// New rows go at the end in row order. Example: order [(3,C),(1,A),(2,B)], row A
			// deleted and D appended, so rows are B=1, C=2, D=3; the result is
			// [(2,C),(1,B),(3,D)].
			for (var i = 1; i <= _array.NumRows; i++)
			{
				if (newRowAssociations.ContainsValue(i))
				{
					newSortOrdering.Add(Tuple.Create(i, _array.RowAssociations.AssociatedRow(i)));
				}
			}

			_sortOrdering.Clear();
			_sortOrdering = newSortOrdering;
		}

		private void Recalculated(UnusedType unusedValue)
		{
			if (_newRecordCount != _recordCount)
			{
				_recordCount = _newRecordCount;
				UpdateSortOrdering();
				_recordCountUpdated.OnNext(this);
			}
		}

		/// <summary>
		/// Only stages the new count; subscribers hear of it on the next recalculation.
		/// </summary>
		private void BoundArrayCellUpdated(ICell cell)
		{
			UpdateRecordCountFromCell(cell);
			UpdateSortOrdering();
		}

		public IObservable<ISheetSectionCursor> RecordCountUpdated
		{
			get { return _recordCountUpdated; }
		}

		public IObservable<ISheetSectionCursor> ActiveRecordUpdated
		{
			get { return _activeRecordUpdated; }
		}

		public int ActiveSectionPos
		{
			get { return _activeSectionPos; }
			set
			{ 
				// No range check, and subscribers are notified even when the value is unchanged.
				_activeSectionPos = value;
				_activeRecordUpdated.OnNext(this);
			}
		}

		/// <summary>
		/// Example: with order [(3,…),(1,…),(2,…)], section position 1 maps to record 3.
		/// </summary>
		public int SectionPosToRecord(int sectionPos)
		{
			if (_sortOrdering == null)
				return sectionPos;

			// sectionPos is an index into the sort order list.
			// Range: 1 .. RecordCount
			// Sorted list value is its record number.
			return _sortOrdering[sectionPos-1].Item1;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	   protected virtual void Dispose(bool disposing)
	    {
	        // Repeat calls do nothing.
	        if (_disposed) return;
	        if (disposing)
	        {
				if (_boundCellUpdatedSubscription != null) _boundCellUpdatedSubscription.Dispose();
				if (_recalculatedSubscription != null) _recalculatedSubscription.Dispose();
	        }
	        _disposed = true;
	    }

		private readonly ISubject<ISheetSectionCursor> _recordCountUpdated = new Subject<ISheetSectionCursor>();
		private readonly ISubject<ISheetSectionCursor> _activeRecordUpdated = new Subject<ISheetSectionCursor>();
		private int _activeSectionPos;
		private IDisposable _boundCellUpdatedSubscription;
		private IDisposable _recalculatedSubscription;

		/// <summary>
		/// _recordCount is the published count; _newRecordCount is the staged value waiting for
		/// Recalculated.
		/// </summary>
		private int _recordCount;
		private int _newRecordCount;
		private IUniformId _boundId;
		private IValueArray _array;
		/// <summary>
		/// Null until SetSortOrder succeeds; while null, section positions equal record numbers.
		/// </summary>
		private IList<Tuple<int, RowAssociation>> _sortOrdering;
		private bool _disposed;
	}
}
