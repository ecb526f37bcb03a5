/*
 * Small contracts for data-bound report elements: a cloneable chart over a DataView, value holders
 * with a format, and table rows and cells that are identified by table name.
 */
using System;
using System.Data;

namespace Sollavo.Runtime.Controls.Documents.Interfaces
{
	public interface IChart : ICloneable
	{
		string TableColumns { get; set; }
		string TableName { get; set; }
		string[] DataColumns { get; set; }

		DataView DataView { get; set; }

		void UpdateChart();
	}

	public interface IHasValue
	{
		string Format { get; set; }
		object Value { get; set; }
	}

	/// <summary>
	/// Adds a property name to the format and value it inherits from IHasValue.
	/// </summary>
	public interface IPropertyValue : IHasValue
	{
		string PropertyName { get; set; }
	}

	public interface ITableCellForDynamicStyle
	{
		string TableName { get; set; }
	}

	public interface ITableRowForDataTable
	{
		string TableName { get; set; }
	}

	/// <summary>
	/// Besides the table name, this row type carries a style and the index of the cell that style
	/// applies to.
	/// </summary>
	public interface ITableRowForDynamicDataTable
	{
		string TableName { get; set; }
		System.Windows.Style CellStyle { get; set; }
		int CellIndexToApplyStyle { get; set; }
	}

	public interface ITableRowForDynamicHeader
	{
		string TableName { get; set; }
	}

	public interface ITableRowForDynamicPageHeader
	{
		string TableName { get; set; }
	}
}
