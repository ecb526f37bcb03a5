/*
 * Declares views over a table: a named view with its data and a navigator, and a list view that
 * can sort and show its active entry. The navigator holds an active record index and column name
 * and moves first, next, previous and last.
 */
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public interface ITableView
	{
		string Name { get; }
		ITable Data { get; }
		ITableNavigator Navigator { get; }
	}

	public interface ITableListView : ITableView
	{
		bool IsSortable { get; }
		void ShowActiveEntry();
		void Sort();
	}

	public interface ITableNavigator
	{
		int ActiveRecord { get; set; }
		string ActiveCol { get; set; }
		int RecordCount { get; }
		void First();
		void Next();
		void Prev();
		void Last();
	}
}
