using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Sollavo.UI.Wpf.DataGrid;

namespace Sollavo.UI.Wpf.RichEdit
{
    /// <summary>
    /// Decides, for a key pressed in a data grid whose cells hold rich edit controls, whether the
    /// grid should use it to move between cells (true) or leave it to the control being edited
    /// (false): Left and Right stay in a text box while its caret can still move, and an open
    /// drop-down keeps Return, Up and Down.
    /// </summary>
    public class RichEditDataGridUiEventHandler
    {
        public bool PreviewKeyDown(ExtendedDataGridControl dataGrid, object model, KeyEventArgs e)
        {
            if (dataGrid == null || e == null)
            {
                return true;
            }

            var source = e.OriginalSource as DependencyObject;
            if (source == null || !dataGrid.IsAncestorOf(source))
            {
                return true;
            }

            var textBox = source as TextBox;
            if (textBox != null)
            {
                var text = textBox.Text ?? string.Empty;
                if (e.Key == Key.Left && (textBox.SelectionLength > 0 || textBox.CaretIndex > 0))
                {
                    return false;
                }
                if (e.Key == Key.Right && (textBox.SelectionLength > 0 || textBox.CaretIndex < text.Length))
                {
                    return false;
                }
            }

            var comboBox = FindAncestor<ComboBox>(source);
            if (comboBox != null && comboBox.IsDropDownOpen
                && (e.Key == Key.Return || e.Key == Key.Up || e.Key == Key.Down))
            {
                return false;
            }

            return true;
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            for (var current = element; current != null;
                 current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current))
            {
                var typed = current as T;
                if (typed != null)
                {
                    return typed;
                }
            }
            return null;
        }
    }
}
