/*
 * Wraps one IFilterRule as a filter with a caption, an active flag and an enabled flag. It raises
 * FilterChanged synchronously whenever any of these properties changes or the current rule reports
 * RuleChanged. Filter hands the parameter to the rule and passes ignoreWeakRules on only when the
 * rule is a CompositeFilterRule. In XAML the element content becomes the Rule.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    [System.Windows.Markup.ContentProperty("Rule")]
    public class ObjectFilter : DependencyObject, IRuleBasedFilter
    {

        #region Dependency properties

        public static readonly DependencyProperty RuleProperty = DependencyProperty.Register(
            "Rule", typeof(IFilterRule), typeof(ObjectFilter), new UIPropertyMetadata(null, FilterPropertyChanged));

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(ObjectFilter), new UIPropertyMetadata(string.Empty, FilterPropertyChanged));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(ObjectFilter), new UIPropertyMetadata(false, FilterPropertyChanged));

        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled", typeof(bool), typeof(ObjectFilter), new UIPropertyMetadata(true, FilterPropertyChanged));

        #endregion

        private static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var filter = o as ObjectFilter;
            if (filter == null)
            {
                return;
            }

            // Moving the RuleChanged handler from the old rule to the new one means only the
            // current rule can raise FilterChanged. A replaced rule stops calling back into this
            // filter.
            if (e.Property == RuleProperty)
            {
                var oldRule = e.OldValue as IFilterRule;
                var newRule = e.NewValue as IFilterRule;

                if (oldRule != null)
                {
                    oldRule.RuleChanged -= filter.OnRuleChanged;
                }

                if (newRule != null)
                {
                    newRule.RuleChanged += filter.OnRuleChanged;
                }
            }

            if (e.Property == IsEnabledProperty)
            {
                // Disabling an active filter clears IsActive, which re-enters this callback and
                // raises FilterChanged; the outer call then raises it again, so two events follow.
                // If IsActive was already false, only one event is raised.
                if (!(bool)e.NewValue)
                    filter.IsActive = false;
            }

            filter.OnFilterChanged();
        }

        private void OnRuleChanged(object sender, EventArgs e)
        {
            OnFilterChanged();

        }

        protected void OnFilterChanged()
        {
            var handler = FilterChanged;
            // The sender is always this filter, also when the change came from the rule's
            // RuleChanged.
            handler?.Invoke(this, new EventArgs<UI.FilterStack.FilterChangeSource>(UI.FilterStack.FilterChangeSource.NotSpecified));
        }


        #region properties

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public IFilterRule Rule
        {
            get => (IFilterRule)GetValue(RuleProperty);
            set => SetValue(RuleProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        #endregion

        #region events

        public event EventHandler<EventArgs<UI.FilterStack.FilterChangeSource>> FilterChanged;

        #endregion

        public Expression Filter(ParameterExpression param)
        {
            return Filter(param, false);
        }

        /// <summary>
        /// Rule must be set before this is called. Other rules take only the parameter, so
        /// ignoreWeakRules has an effect only for composite rules.
        /// </summary>
        public Expression Filter(ParameterExpression param, bool ignoreWeakRules)
        {
            var compositeRule = Rule as CompositeFilterRule;
            if (compositeRule != null) return compositeRule.Filter(param, ignoreWeakRules);

            return Rule.Filter(param);
        }
    }
}
