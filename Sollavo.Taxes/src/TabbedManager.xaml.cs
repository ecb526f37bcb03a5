/*
 * Base view for tabbed manager screens that tracks whether it is the active view. When the active
 * state flips, it publishes the new state and the view's input bindings through the event
 * aggregator, then raises IsActiveChanged.
 */
using System.Windows;
using System.Windows.Controls;
using Prism;
using Prism.Events;
using Sollavo.Taxes.Messages;

namespace Sollavo.Taxes
{
    public class TabbedManagerViewBase : UserControl, IActiveAware
    {
        private readonly IEventAggregator _eventAggregator;
        private bool _isActive;

        /// <summary>
        /// Views built this way have no aggregator, so activity changes raise IsActiveChanged but
        /// publish nothing.
        /// </summary>
        public TabbedManagerViewBase()
        {
        }

        protected TabbedManagerViewBase(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public event System.EventHandler IsActiveChanged;

        public virtual void OnIsActiveChanged(object sender)
        {
            var handler = IsActiveChanged;
            if (handler != null) handler(sender, System.EventArgs.Empty);
        }

        #region IsActiveChanged event handling

        /// <summary>
        /// Gets or sets a value indicating whether the view is active.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Assigning the current value does nothing, so repeated assignments send no
                // duplicate messages or events.
                if (_isActive != value)
                {
                    _isActive = value;
                    // Subscribers receive this view's InputBindings along with the state.
                    _eventAggregator?.GetEvent<ManagerIsActiveChanged>()
                        .Publish(new ManagerIsActiveChangedEventArgs { IsActive = value, ShortCutBindings = InputBindings} );
                    OnIsActiveChanged(this);
                }
            }
        }
        #endregion
    }
}
