/*
 * A bindable holder for the add-command dialog's choice. Each setter stores the value and raises
 * PropertyChanged with the property's name, so WPF bindings on either property refresh.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// Holds what the add-command dialog hands back on OK: the picked command and, for a
    /// multiple selection, all picked commands.
    /// </summary>
    public class AddNewCommandBindingViewModel : INotifyPropertyChanged
    {
        private SollavoCommandView _selectedItem;
        private IEnumerable<SollavoCommandView> _selectedItems;

        public event PropertyChangedEventHandler PropertyChanged;

        public SollavoCommandView SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // There is no equality check, so assigning the same value still raises
                // PropertyChanged.
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public IEnumerable<SollavoCommandView> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value;
                OnPropertyChanged(nameof(SelectedItems));
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional invoke skips raising the event when nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
