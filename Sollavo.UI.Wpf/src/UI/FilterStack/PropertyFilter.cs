using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Markup;
using Sollavo.Core.Extensions;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Applies its rule to the values found along PropertyName on each item. Notifications can be
    /// suspended, and the sources of changes made meanwhile are combined into one event.
    /// </summary>
    [ContentProperty("Rule")]
    public class PropertyFilter : DependencyObject, IPropertyFilter
    {
        #region DependencyProperties
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register("Rule", typeof(IFilterRule), typeof(PropertyFilter),
                                        new UIPropertyMetadata(null, FilterPropertyChanged));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(PropertyFilter),
                                        new UIPropertyMetadata(string.Empty, FilterPropertyChanged));

        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(PropertyFilter),
                                        new UIPropertyMetadata(string.Empty, FilterPropertyChanged));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(PropertyFilter),
                                        new UIPropertyMetadata(false, FilterPropertyChanged));

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(PropertyFilter),
                                        new UIPropertyMetadata(true, FilterPropertyChanged));
        #endregion DependencyProperties
        #region Fields
        /// <summary>
        /// Nesting depth of open SuspendNotifications scopes; notifications are raised only when it
        /// is zero.
        /// </summary>
        private int _suspendNotifications;
        /// <summary>
        /// FilterChangeSource values combined with bitwise OR while suspended, so it is used as a
        /// set of flags.
        /// </summary>
        private FilterChangeSource _notifications;
        #endregion Fields
        #region DependencyProperty wrappers
        public IFilterRule Rule
        {
            get { return (IFilterRule)GetValue(RuleProperty); }
            set { SetValue(RuleProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public virtual bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }
        #endregion DependencyProperty wrappers

        #region Event Handlers
        private static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as PropertyFilter;
            if (self == null)
                return;
            // Hook, unhook rule change notification
            if (e.Property == RuleProperty)
            {
                var oldRule = e.OldValue as IFilterRule;
                var newRule = e.NewValue as IFilterRule;
                if (oldRule != null)
                    oldRule.RuleChanged -= self.OnRuleChanged;
                if (newRule != null)
                    newRule.RuleChanged += self.OnRuleChanged;
            }
            // Deactivate filter when disabled
            if (e.Property == IsEnabledProperty &&
                !(bool)e.NewValue)
                self.IsActive = false;
            // Notify about change
            self.OnFilterChanged(e.Property == IsActiveProperty ? FilterChangeSource.IsActiveChanged : FilterChangeSource.NotSpecified);
        }

        private void OnRuleChanged(object sender, EventArgs e)
        {
            OnFilterChanged();
        }
        #endregion Event Handlers

        #region Methods
        /// <summary>
        /// Rises the <see cref="FilterChanged"/> event.
        /// </summary>
        protected void OnFilterChanged(FilterChangeSource source)
        {
            if (_suspendNotifications != 0)
            {
                // If NotSpecified and then IsActiveChanged arrive during a suspension, the release raises one
                // event carrying NotSpecified | IsActiveChanged.
                _notifications |= source;
                return;
            }
            var eh = FilterChanged;
            if (eh != null)
                eh(this, new EventArgs<FilterChangeSource>(source));
        }

        /// <summary>
        /// Returns a scope token; dispose it exactly once. A double dispose would push the counter
        /// below zero, so notifications would then only be queued and never raised.
        /// </summary>
        protected IDisposable SuspendNotifications()
        {
            if (_suspendNotifications == 0)
            {
                // The pending set is cleared only when the outermost scope opens, so nested scopes
                // share one pending set.
                _notifications = FilterChangeSource.None;
            }
            _suspendNotifications++;
            return Disposable.Create(() =>
            {
                _suspendNotifications--;
                if (_suspendNotifications == 0 &&
                    _notifications != FilterChangeSource.None)
                {
                    // The counter is already zero here, so this call raises the event instead of
                    // queueing it again.
                    OnFilterChanged(_notifications);
                    _notifications = FilterChangeSource.None;
                }
            });
        }

        /// <summary>
        /// Rises the <see cref="FilterChanged"/> event.
        /// </summary>
        protected void OnFilterChanged()
        {
            OnFilterChanged( FilterChangeSource.NotSpecified);
        }
        #endregion Methods
        #region IFilter Members
        /// <summary>
        /// Returns a value indicating whether the specified item
        /// matches the filter criteria.
        /// </summary>
        /// <param name="item">The item to filter.</param>
        /// <returns><b>true</b> if the item matches the filter criteria, otherwise <b>false</b>.</returns>
        public bool Filter(object item)
        {
            return Filter(item, false);
        }

        public void ClearFilter()
        {
            IsActive = false;
        }
        #endregion IFilter Members
        #region IRuleBasedFilter Members
        /// <summary>
        /// Returns a value indicating whether the specified item
        /// matches the filter criteria.
        /// </summary>
        /// <param name="item">The item to filter.</param>
        /// <param name="ignoreWeakRules"><b>true</b> if <see cref="IFilterRule"/>s should be ignored if they are not supported by the current context then filtering will proceed with the rest of the rules otherwise filtering will fail if rule is not supported. Only applicable when filtering <see cref="CompositeFilterRule"/>s, for simple rules this value is always ignored.</param>
        /// <returns><b>true</b> if the item matches the filter criteria, otherwise <b>false</b>.</returns>
        public bool Filter(object item, bool ignoreWeakRules)
        {
            var rule = Rule as CompositeFilterRule;
            Func<object, bool> isMatch = v => rule == null ? Rule.Matches(v) : rule.Matches(v, ignoreWeakRules);
            // One pair is returned per object reached along the path; the second item is the
            // property, and a null property means it was not found on that object, so that object
            // is skipped.
            var propertyInfos = PropertyPathHelper.GetPropertyInfos(item, PropertyName);
            return propertyInfos
                .Where(p => p.Item2 != null)
                .Select(p => p.Item2.GetValue(p.Item1, null))
                .Any(isMatch);
        }

        /// <summary>
        /// Occurs when the filter has been changed.
        /// </summary>
        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;
        #endregion IRuleBasedFilter Members
    }
}
