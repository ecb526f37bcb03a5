/*
 * Dialog view model holding a settable ObservableCollection, copied from the given values or left
 * empty when the sequence is null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sollavo.UI.Wpf.UI
{
    public class StandardDialogMultiValueViewModel<T> : StandardDialogViewModel<T>
    {
        public ObservableCollection<T> Items { get; set; }

        public StandardDialogMultiValueViewModel(IEnumerable<T> items)
        {
            Items = items == null
                        ? new ObservableCollection<T>()
                        : new ObservableCollection<T>(items);
        }
    }
}
