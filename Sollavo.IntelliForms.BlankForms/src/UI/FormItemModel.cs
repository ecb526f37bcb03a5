using Sollavo.Core.Model;

namespace Sollavo.IntelliForms.BlankForms.UI
{
    /// <summary>
    /// One blank form in the list: the form's descriptor, its check box, and whether it may be
    /// picked (a form locked by IFormAuthorizer, or one the return already holds and may not
    /// duplicate, is not enabled).
    /// </summary>
    public class FormItemModel<T> : Selectable<T>
    {
        private bool _isEnabled = true;

        public FormItemModel(T item) : base(item)
        {
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                if (!value)
                    IsSelected = false;
                OnPropertyChanged("IsEnabled");
            }
        }

        protected override bool CanChangeSelection(bool newValue)
        {
            if (newValue && !IsEnabled)
                return false;
            return base.CanChangeSelection(newValue);
        }
    }
}
