using System;
using System.ComponentModel;
using System.Linq;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// One row of a detail table as the data grid shows it. Index is the 1-based table row; cells
	/// are read and written by column name straight through to the table, so the row stays live.
	/// </summary>
	public class DetailRowView : INotifyPropertyChanged
	{
		private readonly ITable _table;
		private int _index;

		public DetailRowView(ITable table, int index, int sortIndex)
		{
			_table = table;
			_index = index;
			SortIndex = sortIndex;
		}

		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		/// <summary>
		/// The 1-based row of the table this view stands for.
		/// </summary>
		public int Index
		{
			get { return _index; }
			set
			{
				_index = value;
				PropertyChanged(this, new PropertyChangedEventArgs(nameof(Index)));
			}
		}

		/// <summary>
		/// A positive value places the row in a group (see DetailRowViewSortComparer).
		/// </summary>
		public int SortIndex { get; set; }

		public bool IsValidIndex => _table != null && _index >= 1 && _index <= _table.NumRows;

		public object this[string colName]
		{
			get { return _table.GetElement(_index, colName).Value; }
			set
			{
				_table.GetElement(_index, colName).Value = value as RuntimeValue ?? RuntimeValue.CreateFromObject(value);
				PropertyChanged(this, new PropertyChangedEventArgs("Item[]"));
			}
		}

		/// <summary>
		/// The 1-based column of the name, 0 when the table has no such column.
		/// </summary>
		public int GetColumnIndex(string colName)
		{
			return _table.ColumnNames.ToList().IndexOf(colName) + 1;
		}

		public ITableElement GetValue(int rowIndex, int colIndex)
		{
			return _table.GetElement(rowIndex, colIndex);
		}

		public bool IsCellOverriden(string colName)
		{
			return _table.GetElement(_index, colName).IsOverridden;
		}

		/// <summary>
		/// The value the cell holds now, as the editor starts from it.
		/// </summary>
		public RuntimeValue RestoreCell(string colName)
		{
			return _table.GetElement(_index, colName).Value;
		}

		/// <summary>
		/// True when the text of any cell of the row contains the text, ignoring case.
		/// </summary>
		public bool MatchText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return true;

			for (var col = 1; col <= _table.NumCols; col++)
			{
				var value = _table.GetElement(_index, col).Value;
				if (value != null && (value.AsString ?? string.Empty).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
					return true;
			}
			return false;
		}
	}
}
