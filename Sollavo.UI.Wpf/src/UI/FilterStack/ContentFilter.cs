/*
 * A ContentControl that also acts as a property filter. Every change to Rule, Caption,
 * PropertyName, IsActive or IsEnabled goes through FilterPropertyChanged, which moves the
 * RuleChanged subscription to the current rule and raises FilterChanged. Filter takes the object
 * and property pairs that PropertyPathHelper finds for the item along PropertyName, reads each
 * value and passes when any of them matches Rule. A composite rule also receives the
 * ignoreWeakRules flag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// A property filter that is also a control, so it can stand in a filter stack with its own
    /// template (the find box is one). It applies Rule to the values found along PropertyName;
    /// disabling the control also deactivates the filter.
    /// </summary>
    public class ContentFilter : ContentControl, IPropertyFilter
    {
        #region DependencyProperties
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register("Rule", typeof(IFilterRule), typeof(ContentFilter),
                                        new UIPropertyMetadata(null, FilterPropertyChanged));

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(ContentFilter),
                                        new UIPropertyMetadata(string.Empty, FilterPropertyChanged));

        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(ContentFilter),
                                        new UIPropertyMetadata(string.Empty, FilterPropertyChanged));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(ContentFilter),
                                        new UIPropertyMetadata(false, FilterPropertyChanged));
        #endregion DependencyProperties

        static ContentFilter()
        {
            // Routing IsEnabled through the same callback lets a disabled filter switch itself off
            // and notify listeners; the default stays true.
            IsEnabledProperty.OverrideMetadata(typeof(ContentFilter), new UIPropertyMetadata(true, FilterPropertyChanged));
        }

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

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
        #endregion DependencyProperty wrappers

        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        protected static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var self = o as ContentFilter;
            if (self == null)
                return;
            // Moving the subscription from the old rule to the new one means only the current
            // rule's edits raise FilterChanged here.
            if (e.Property == RuleProperty)
            {
                var oldRule = e.OldValue as IFilterRule;
                var newRule = e.NewValue as IFilterRule;
                if (oldRule != null)
                    oldRule.RuleChanged -= self.OnRuleChanged;
                if (newRule != null)
                    newRule.RuleChanged += self.OnRuleChanged;
            }
            // Setting IsActive to false runs this callback again, which raises IsActiveChanged
            // first; this call then raises NotSpecified for the IsEnabled change, so disabling an
            // active filter gives two events.
            if (e.Property == IsEnabledProperty && !(bool)e.NewValue)
                self.IsActive = false;
            // Only IsActive changes are tagged IsActiveChanged; changes to Rule, Caption,
            // PropertyName and IsEnabled are all NotSpecified.
            self.OnFilterChanged(e.Property == IsActiveProperty ? FilterChangeSource.IsActiveChanged : FilterChangeSource.NotSpecified);
        }

        private void OnRuleChanged(object sender, EventArgs e)
        {
            OnFilterChanged(FilterChangeSource.NotSpecified);
        }

        protected void OnFilterChanged(FilterChangeSource source)
        {
            var eh = FilterChanged;
            if (eh != null)
                eh(this, new EventArgs<FilterChangeSource>(source));
        }

        /// <summary>
        /// Clearing only switches the filter off and leaves Rule and its values as they are;
        /// derived filters can override this.
        /// </summary>
        public virtual void ClearFilter()
        {
            IsActive = false;
        }

        public bool Filter(object item)
        {
            return Filter(item, false);
        }

        public bool Filter(object item, bool ignoreWeakRules)
        {
            // A rule that is not composite always gets plain Matches, so for it the weak-rule flag
            // has no effect.
            var rule = Rule as CompositeFilterRule;
            Func<object, bool> isMatch = v => rule == null ? Rule.Matches(v) : rule.Matches(v, ignoreWeakRules);
            // Pairs with no property are skipped, Any stops at the first match, and a path that
            // yields no values fails the item. For example, with values "Berlin" and "Bern" and a
            // Contains rule for "ber", the first value already matches.
            return PropertyPathHelper.GetPropertyInfos(item, PropertyName)
                .Where(p => p.Item2 != null)
                .Select(p => p.Item2.GetValue(p.Item1, null))
                .Any(isMatch);
        }
    }
}
