using Sollavo.Core.Model;

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    /// <summary>
    /// One state in Select States: its check box (Selected) and whether it may be changed
    /// (Enabled). SelectStatesViewModel follows the Selected changes to keep the picks within the
    /// subscription's limit.
    /// </summary>
    public class StateSelection : ViewModelBase
    {
        private bool _selected;
        private bool _enabled;

        public StateSelection(string state, bool selected, bool enabled)
        {
            State = state;
            _selected = selected;
            _enabled = enabled;
        }

        public string State { get; private set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                    return;
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }
    }
}
