/*
 * Acts as a selection list that holds nothing: reads give null, false or no items, IsLocked gives
 * true, and every setter, add, insert and clear does nothing, so the single instance keeps no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// The selection list of a cell that has none: it holds no items, has no selection and ignores
	/// additions.
	/// </summary>
	public sealed class NullCellValueSelectionList : ICellValueSelectionList
	{
		/// <summary>
		/// The only instance, since the constructor is private.
		/// </summary>
		public static readonly NullCellValueSelectionList Empty = new NullCellValueSelectionList();

		private NullCellValueSelectionList()
		{
		}

		/// <summary>
		/// Handlers are dropped on add, so none is kept or ever raised.
		/// </summary>
		public event EventHandler<EventArgs<CellValueItem>> SelectedItemChanged { add { } remove { } }

		public CellValueItem SelectedItem
		{
			get { return null; }
			set { }
		}

		public bool IsUserCustomList
		{
			get { return false; }
			set { }
		}

		public bool IsLocked
		{
			// Reads as locked whatever was set.
			get { return true; }
			set { }
		}

		public void Add(CellValueItem item)
		{
		}

		public void Add(string displayText, string value)
		{
		}

		public void Insert(int index, CellValueItem item)
		{
		}

		public void Insert(int index, string displayText, string value)
		{
		}

		public void AddRange(IEnumerable<CellValueItem> items)
		{
		}

		public void Clear()
		{
		}

		public IEnumerable<CellValueItem> Items
		{
			get { return Enumerable.Empty<CellValueItem>(); }
		}
	}
}
