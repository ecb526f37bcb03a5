/*
 * Event arguments that name the selected ColumnDescriptor and the ListSortDirection to sort by.
 * They build on a base typed over a sequence of column descriptors.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Model;

namespace Sollavo.Runtime.UI.ViewModel.Application
{
	public class SortingRecordsEventArgs : CancelEventArgs<IEnumerable<ColumnDescriptor>>
	{
		public ColumnDescriptor SelectedItem { get; set; }
		public ListSortDirection SortDirection { get; set; }
	}
}
