using System;
using System.Windows;
using System.Windows.Markup;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Applies its rule to the whole item. Changing any registered property raises FilterChanged
    /// with NotSpecified as the source.
    /// </summary>
    [ContentProperty("Rule")]
    public class ObjectFilter : DependencyObject, IRuleBasedFilter
    {
        #region DependencyProperties
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register("Rule", typeof(IFilterRule), typeof(ObjectFilter),
                new UIPropertyMetadata((IFilterRule)null, FilterPropertyChanged));
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ObjectFilter),
                new UIPropertyMetadata(string.Empty, FilterPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ObjectFilter),
                new UIPropertyMetadata(false, FilterPropertyChanged));
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(ObjectFilter),
                new UIPropertyMetadata(true, FilterPropertyChanged));
        #endregion DependencyProperties
        #region Events
        /// <summary>
        /// Occurs when the filter has been changed.
        /// </summary>
        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;
        #endregion Events

        #region Event Handlers
        /// <summary>
        /// Shared change callback for all five properties; every change ends with a single
        /// FilterChanged.
        /// </summary>
        private static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as ObjectFilter;
            if (self == null)
                return;
            // Hook, unhook rule change notification
            if (e.Property == RuleProperty)
            {
                var oldRule = e.OldValue as IFilterRule;
                var newRule = e.NewValue as IFilterRule;
                // Unhooking the old rule first stops a replaced rule from raising changes for this
                // filter.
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
            self.OnFilterChanged();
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
        protected void OnFilterChanged()
        {
            var eh = FilterChanged;
            if (eh != null)
                eh(this, new EventArgs<FilterChangeSource>(FilterChangeSource.NotSpecified));
        }
        #endregion Methods
        #region IFilter Members

        #region Dependency properties
        /// <summary>
        /// Gets or sets the filter rule of this filter.
        /// </summary>
        public IFilterRule Rule
        {
            get { return (IFilterRule)GetValue(RuleProperty); }
            set { SetValue(RuleProperty, value); }
        }
        /// <summary>
        /// Gets or sets the caption of this filter.
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the filter is currently active.
        /// </summary>
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this filter is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }
        #endregion Dependency properties

        /// <summary>
        /// Returns a value indicating whether the specified item
        /// matches the filter criteria.
        /// </summary>
        /// <param name="item">The item to filter.</param>
        /// <returns><b>true</b> if the item matches the filter criteria, otherwise <b>false</b>.</returns>
        public bool Filter(object item)
        {
            // Rule has no default, so a null Rule throws NullReferenceException here.
            return Rule.Matches(item);
        }

        /// <summary>
        /// Only deactivates; the Rule and its values stay as they are, ready to be reactivated.
        /// </summary>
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
            // Composite rules receive ignoreWeakRules; simple rules are called without it.
            var rule = Rule as CompositeFilterRule;
            Func<object, bool> isMatch = v => rule == null ? Rule.Matches(v) : rule.Matches(v, ignoreWeakRules);
            return isMatch(item);
        }
        #endregion IRuleBasedFilter Members
    }
}
