/*
 * Holds a cell's selectable items in insertion order together with the selected item. Setting the
 * selection raises SelectedItemChanged, and that event is how CellValueListServices writes a
 * choice back to a cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Represents the list of values that are associated with a cell.
    /// </summary>
    public class CellValueSelectionList : ICellValueSelectionList
    {
        public event EventHandler<EventArgs<CellValueItem>> SelectedItemChanged;

        private readonly IList<CellValueItem> _list = new List<CellValueItem>();

        private CellValueItem _selectedItem;

        /// <summary>
        /// Set from a drop table's LimitToList; this class does not enforce it itself.
        /// </summary>
        public bool IsLocked { get; set; }

        public void Add(CellValueItem item)
        {
            _list.Add(item);
        }

        public void Add(string displayText, string value)
        {
            Add(new CellValueItem { DisplayText = displayText, Value = value });
        }

        public void AddRange(IEnumerable<CellValueItem> items)
        {
            _list.AddRange(items);
        }

        public void Insert(int index, CellValueItem item)
        {
            _list.Insert(index, item);
        }

        public void Insert(int index, string displayText, string value)
        {
            Insert(index, new CellValueItem { DisplayText = displayText, Value = value });
        }

        public void Clear()
        {
            _list.Clear();
        }

        public IEnumerable<CellValueItem> Items
        {
            // Returns a copy, so callers can keep enumerating while the list is cleared or
            // refilled.
            get { return _list.ToArray(); }
            set
            {
                Clear();
                AddRange(value);
            }
        }

        public CellValueItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The event fires on every set, even when the same item or null is set again.
                _selectedItem = value;
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, new EventArgs<CellValueItem>(_selectedItem));
                }
            }
        }

        public bool IsUserCustomList { get; set; }
    }
}
