/*
 * Abstract non-generic comparer that stores a column name and sort direction through SetSort, for
 * subclasses to read when Compare orders two items.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Sollavo.Runtime.Controls
{
	public abstract class ComparerBase : IComparer
	{
		public void SetSort(string sortColumn, ListSortDirection dir)
		{
			SortColumn = sortColumn;
			SortDirection = dir;
		}

		public string SortColumn { get; protected set; }

		public ListSortDirection SortDirection { get; protected set; }

		public abstract int Compare(object x, object y);
	}
}
