namespace Sollavo.Core.Model
{
    /// <summary>
    /// A selectable item that can only be selected while CanSelect holds; unselecting is always
    /// allowed.
    /// </summary>
    public class ConditionalSelectable<T> : Selectable<T>
    {
        private bool _canSelect;

        public ConditionalSelectable(T item, bool canSelect = true) : base(item)
        {
            _canSelect = canSelect;
        }

        public bool CanSelect
        {
            get { return _canSelect; }
            set
            {
                if (_canSelect == value)
                    return;

                _canSelect = value;
                OnPropertyChanged("CanSelect");
            }
        }

        protected override bool CanChangeSelection(bool newValue)
        {
            if (newValue && !CanSelect)
                return false;

            return base.CanChangeSelection(newValue);
        }
    }
}
