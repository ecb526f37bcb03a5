using System;

namespace Sollavo.Core.Model
{
    /// <summary>
    /// An item with a selection flag for lists with check boxes. A change of IsSelected is first
    /// offered to IsSelectedChanging, where a handler may cancel it; a change that goes through
    /// raises PropertyChanged("IsSelected") and then IsSelectedChanged.
    /// </summary>
    public class Selectable<T> : ViewModelBase
    {
        private bool _isSelected;

        public Selectable(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }

        public event EventHandler<CancelEventArgs<Selectable<T>>> IsSelectedChanging;
        public event EventHandler<IsSelectedChangedEventArgs> IsSelectedChanged;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                if (!CanChangeSelection(value))
                    return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
                var changed = IsSelectedChanged;
                if (changed != null)
                    changed(this, new IsSelectedChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Asks the IsSelectedChanging handlers; false when one cancels.
        /// </summary>
        protected virtual bool CanChangeSelection(bool newValue)
        {
            var changing = IsSelectedChanging;
            if (changing == null)
                return true;

            var args = new CancelEventArgs<Selectable<T>>(this);
            changing(this, args);
            return !args.Cancel;
        }

        public override string ToString()
        {
            return Item == null ? string.Empty : Item.ToString();
        }
    }
}
