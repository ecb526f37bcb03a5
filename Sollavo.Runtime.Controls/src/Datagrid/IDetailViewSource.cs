/*
 * Editable collection view that also exposes an inner ICollectionView, a Count and Refresh.
 */
using System.ComponentModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
	public interface IDetailViewSource: IEditableCollectionView
	{
		ICollectionView DataView  { get; }
		int Count { get; }
		void Refresh();
	}
}
