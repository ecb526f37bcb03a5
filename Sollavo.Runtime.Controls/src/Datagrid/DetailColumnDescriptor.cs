using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// The column descriptor of the detail grids and user lists: the header of each DataGridColumn.
	/// A column with no header text (a label column, the Index column) is Empty.
	/// </summary>
	public class DetailColumnDescriptor : IColumnDescriptor
	{
		public DetailColumnDescriptor()
		{
			Headers = Enumerable.Empty<string>();
			CellFormatStrings = Enumerable.Empty<string>();
			ColumnDescriptors = Enumerable.Empty<IColumnDescriptor>();
			ValueFormat = ValueFormat.Default;
		}

		public Guid Id { get; set; }

		public IEnumerable<string> Headers { get; set; }

		public bool IsLinkedTotalColumn { get; set; }

		public bool IsTotalable { get; set; }

		public string Name { get; set; }

		public IEnumerable<string> CellFormatStrings { get; set; }

		public ICellFormat CellFormat { get; set; }

		public string DisplayMember { get; set; }

		public string FriendlyName { get; set; }

		public int Width { get; set; }

		public ViewPosId ViewPosId { get; set; }

		public ValueFormat ValueFormat { get; set; }

		public IEnumerable<IColumnDescriptor> ColumnDescriptors { get; set; }

		public CellPresentationLockState CellLockState { get; set; }

		public CellPresentationType PresentationTypeHint { get; set; }

		public bool Empty
		{
			get
			{
				return string.IsNullOrEmpty(FriendlyName)
					&& (Headers == null || Headers.All(string.IsNullOrEmpty));
			}
		}

		public int DisplayIndex { get; set; }
	}
}
