/*
 * Makes one click on a checkbox cell that is not editing both start editing and toggle the value.
 * A mouse press on such a cell arms a flag shared by the whole column. When the editing checkbox
 * is generated, the flag flips its IsChecked once and is cleared.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.UI.Wpf.DataGrid.CustomColumns
{
    public class ExtendedCheckBoxColumn : DataGridCheckBoxColumn
    {
        private bool _changeValid;
        private List<string> _subscribedCells;

        public ExtendedCheckBoxColumn()
        {
            _subscribedCells = new List<string>();
        }

        private void SubscribeToCellEvents(DataGridCell cell)
        {
            if (_subscribedCells.Contains(cell.Uid))
            {
                return;
            }

            cell.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(
                (sender, e) =>
                {
                    _changeValid = !cell.IsEditing;
                });
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            SubscribeToCellEvents(cell);
            return (CheckBox)base.GenerateElement(cell, dataItem);
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var checkBox = (CheckBox)base.GenerateEditingElement(cell, dataItem);

            // A disabled checkbox keeps its value and leaves the flag armed. A null IsChecked
            // stays null, since negating a null bool? gives null.
            if (_changeValid && checkBox.IsEnabled)
            {
                checkBox.IsChecked = !checkBox.IsChecked;
                _changeValid = false;
            }

            return checkBox;
        }
    }
}
