using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// The Detail DataGrid relies on an implementation of IComparer that understands grouping and
	/// needs to group first and then sort on elements within a grouping. This class allows on-the-fly
	/// sorting where the sort compares the grouping column along with the column to sort on.
	/// </summary>
	public class DetailRowViewSortComparer : IComparer
	{
		/// <summary>
		/// Sort property and direction are fixed per instance, so a new comparer is built for each
		/// sort change.
		/// </summary>
		private readonly SortDescription _sortDescription;
		private readonly IColumnDescriptor _columnDescriptor;

		public DetailRowViewSortComparer(SortDescription sortDescription, IColumnDescriptor col = null)
		{
			_sortDescription = sortDescription;
			_columnDescriptor = col;
		}

		public int Compare(object x, object y)
		{
			return Compare((DetailRowView)x, (DetailRowView)y);
		}

		public int Compare(DetailRowView x, DetailRowView y)
		{
			// Rows with a positive SortIndex are grouped rows and always order after ungrouped
			// rows (SortIndex 0), whatever the direction.
			if (x.SortIndex > 0)
			{
				if (y.SortIndex == 0) return 1;
				// Grouped rows order by SortIndex ascending, e.g. 2 before 5, and tie at 0 when
				// the index is equal.
				if (y.SortIndex != x.SortIndex)
				{
					if (y.SortIndex < x.SortIndex) return 1;
					return -1; //comparing reversed because comparing on initial object
				}

				return 0;
			}

			if (y.SortIndex > 0)
				return -1;

			// If the column is a DateTime type, we want the empty items to sort last
			if (_columnDescriptor != null && _columnDescriptor.ValueFormat.Format.Contains("yy"))
			{
				if (string.IsNullOrEmpty(((RuntimeValue)x[_sortDescription.PropertyName]).AsString) || ((RuntimeValue)x[_sortDescription.PropertyName]).AsString == "0")
					return (string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString) || ((RuntimeValue)y[_sortDescription.PropertyName]).AsString == "0") ? 0 : 1;
				if (string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString) || ((RuntimeValue)y[_sortDescription.PropertyName]).AsString == "0")
					return -1;
			}

			int sortComparisonResults = 0;

			// For this value format, only emptiness is tested, so blank cells gather at one
			// end but filled cells keep no ordering among themselves.
			if (_columnDescriptor != null && _columnDescriptor.CellFormat.VerticalAlignment == System.Windows.VerticalAlignment.Center
				&& _columnDescriptor.CellFormat.HorizontalAlignment == HorizontalAlignment.Right
				&& _columnDescriptor.ValueFormat.Format.Contains("[N>0?'0',N<0?-_?\"\",N=0?\"\"]"))
			{
				if (string.IsNullOrEmpty(((RuntimeValue)x[_sortDescription.PropertyName]).AsString))
					sortComparisonResults = string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString) ? 0 : 1;
				else if (string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString))
					sortComparisonResults = -1;
			}
			else
			{
				// Blank values return early and skip the descending flip, so they stay last either
				// way.
				if (string.IsNullOrEmpty(((RuntimeValue)x[_sortDescription.PropertyName]).AsString))
					return string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString) ? 0 : 1;
				if (string.IsNullOrEmpty(((RuntimeValue)y[_sortDescription.PropertyName]).AsString))
					return -1;

				sortComparisonResults = Comparer<RuntimeValue>.Default.Compare((RuntimeValue)x[_sortDescription.PropertyName], (RuntimeValue)y[_sortDescription.PropertyName]);
			}

			// Only the value comparison is reversed, so grouping and blank-last placement are
			// unaffected by direction.
			if (_sortDescription.Direction == ListSortDirection.Descending)
				sortComparisonResults *= -1;

			return sortComparisonResults;
		}
	}
}
