/*
 * Presents a table's rows to the WPF DataGrid as an observable collection of row views with
 * 1-based indexes, together with editable-view operations. Refresh rebuilds the whole collection
 * from the table and raises Reset. AddNew and RemoveAt change only that collection and renumber
 * it. DataView lazily takes WPF's default collection view over the current collection and drops it
 * on each Refresh, because Refresh swaps in a new collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Data;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Controls.Datagrid
{
	// Exposed as an IDetailViewSource for
	// use in the WPF DataGrid control
	public class EditableDetailCollectionView : IDetailViewSource, IEditableCollectionView
	{
		private readonly ITable _table;
		private ICollectionView _viewSource;

		public EditableDetailCollectionView(ITable table)
		{
			_table = table;
			Refresh();
		}

		public ObservableCollection<DetailRowView> DetailRows { get; private set; }

		private int LastIndex => DetailRows.Count - 1;

		#region ICollectionView interface functions

		/// <summary>
		/// With a null table DetailRows stays null. Otherwise a table with NumRows 3 yields rows
		/// indexed 1, 2 and 3.
		/// </summary>
		public void Refresh()
		{
			if (_table == null)
			{
				return;
			}

			_viewSource = null;
			var newItems = new System.Collections.Generic.List<DetailRowView>();
			for (var i = 1; i <= _table.NumRows; i++)
			{
				newItems.Add(CreateItem(i));
			}
			DetailRows = new ObservableCollection<DetailRowView>(newItems);
			CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Nothing is held back while the returned object is alive; disposing it simply runs
		/// Refresh once.
		/// </summary>
		public IDisposable DeferRefresh()
		{
			return Disposable.Create(Refresh);
		}

		/// <summary>
		/// The empty default handler lets the event be raised without a null check when nobody has
		/// subscribed.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged = delegate { };

		private DetailRowView CreateItem(int rowIndex)
		{
			return new DetailRowView(_table, rowIndex, -1);
		}
		#endregion

		#region IEditableCollectionView interface members

		public object AddNew()
		{
			try
			{
				IsAddingNew = true;

				var currentRowsCount = DetailRows.Count;
				// The new row takes the next 1-based index, so with 3 rows it gets 4. The table
				// itself is not changed here, and CurrentAddItem is never set.
				var newItem = CreateItem(currentRowsCount + 1);
				DetailRows.Add(newItem);

				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

				return newItem;
			}
			finally
			{
				IsAddingNew = false;
			}
		}

		public void CommitNew()
		{
		}
		public void CancelNew()
		{
		}
		/// <summary>
		/// The index argument is a 0-based list position, while Index on each row is 1-based. For
		/// example, with rows 1 to 4, removing row 2 removes position 1, and rows 3 and 4 become 2
		/// and 3.
		/// </summary>
		public void RemoveAt(int index)
		{
			DetailRows.RemoveAt(index);
			DetailRows.ForEach(d =>
			{
				if (d.Index <= index)
				{
					return;
				}
				d.Index--;
			});

			CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void Remove(object item)
		{
			RemoveAt(((DetailRowView)item).Index - 1);
		}

		public void EditItem(object item)
		{
		}

		public void CommitEdit()
		{
		}

		public void CancelEdit()
		{
		}

		public NewItemPlaceholderPosition NewItemPlaceholderPosition { get; set; }

		#endregion


		#region IEditableCollectionView interface properties

		public bool CanAddNew => true;

		public bool IsAddingNew { get; private set; }

		public object CurrentAddItem { get; private set; }


		public bool CanRemove => true;


		public bool CanCancelEdit => true;

		public bool IsEditingItem { get; private set; }

		public object CurrentEditItem { get; private set; }

		#endregion

		#region IDetailViewSource interface members

		/// <summary>
		/// The view is created on first use and cached until the next Refresh clears it.
		/// </summary>
		public ICollectionView DataView => _viewSource ?? (_viewSource = CollectionViewSource.GetDefaultView(DetailRows));

		public int Count => DetailRows.Count;

		#endregion
	}
}
