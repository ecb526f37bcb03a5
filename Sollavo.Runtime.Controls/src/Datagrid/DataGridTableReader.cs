using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
	public class DataGridTableReader : IDisposable
	{
		private ISheetViewModel _model;

		private bool _disposed;

		public ICollection<DataGridTableItem> ItemList
		{
			get;
			private set;
		}

		public DataGridTableReader(ISheetViewModel model)
		{
			_model = model;
			ItemList = new Collection<DataGridTableItem>();
			ResolveDataGridRow();
		}

		private void ResolveDataGridRow()
		{
			// reads the table into the reader based upon the rows in the table
			ITable tableRow = _model.FormsetViewModel.ActiveFormView.Form.GetTable("arrDGTable");
			// Without this table on the active form, ItemList simply stays empty.
			if (tableRow == null)
			{
				// skip control
				return;
			}

			// Row numbers are 1-based and inclusive, so NumRows 3 yields items for rows 1, 2 and
			// 3; zero rows leaves the list empty.
			for (int i = 1; i <= tableRow.NumRows; i++)
			{
				ItemList.Add(new DataGridTableItem(_model, i));
			}
		}

		#region IDisposable
		public void Dispose()
		{
			// Repeat calls return here, so the items are cleared only once.
			if (_disposed)
			{
				return;
			}

			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Dispose any managed objects.
				_model = null;
				ItemList.Clear();
			}

			// Mark this as disposed.
			_disposed = true;
		}

		[ExcludeFromCodeCoverage]
		~DataGridTableReader()
		{
			// call dispose here, but we have nothing unmanaged to dispose of
			Dispose(false);
		}
		#endregion
	}
}
