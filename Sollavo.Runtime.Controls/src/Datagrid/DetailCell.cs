namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// A cell of a detail grid: its row and the name of its column.
	/// </summary>
	public class DetailCell
	{
		public DetailCell(DetailRowView row, string columnName)
		{
			Row = row;
			ColumnName = columnName;
		}

		public DetailRowView Row { get; private set; }

		public string ColumnName { get; private set; }
	}
}
