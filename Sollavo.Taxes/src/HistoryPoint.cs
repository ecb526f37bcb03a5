using Sollavo.Core.Model;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Pairs one history entry's data with an IsCurrent flag. Both setters are internal, and
    /// setting IsCurrent raises PropertyChanged even when the value does not change.
    /// </summary>
    public class HistoryPoint<T> : System.ComponentModel.INotifyPropertyChanged
    {
        public T Data { get; internal set; }

        private bool _isCurrent = false;
        public bool IsCurrent
        {
            get { return _isCurrent; }
            internal set 
            {
                _isCurrent = value;
                ViewModelHelpers.Notify(PropertyChanged, this, "IsCurrent");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
