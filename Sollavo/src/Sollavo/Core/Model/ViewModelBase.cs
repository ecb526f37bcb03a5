using System.ComponentModel;

namespace Sollavo.Core.Model
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for the property names its subclasses give.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The current PropertyChanged subscribers, for subclasses that raise it through a helper.
        /// </summary>
        protected PropertyChangedEventHandler PropertyChangedEvent
        {
            get { return PropertyChanged; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged.Notify(this, propertyName);
        }

        /// <summary>
        /// Raises the handler (if any) for the property on behalf of sender.
        /// </summary>
        protected void Notify(PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            handler.Notify(sender, propertyName);
        }
    }
}
