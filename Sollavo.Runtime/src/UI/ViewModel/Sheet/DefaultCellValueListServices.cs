/*
 * Fallback list service with no drop lists: every GetList overload returns the same list whatever
 * the arguments, and no cell reports having a drop list.
 */
using System;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class DefaultCellValueListServices : ICellValueListServices, IDisposable
    {
        public ICellValueSelectionList GetList(ICell cell)
        {
            return _list;
        }

        public ICellValueSelectionList GetList(ICell cell, IUniformId presentationUniformId,
            Action<ICell,string> onSelect = null)
        {
            return _list;
        }

        public bool CellHasDropList(IUniformId presentationUniformId)
        {
            return false;
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Shared by all callers of this instance, so anything added to it is seen by every cell.
        /// </summary>
        private readonly CellValueSelectionList _list = new CellValueSelectionList();
    }
}
