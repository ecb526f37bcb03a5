/*
 * Declares, from XAML or code, a filter that applies one rule to a named property and turns it
 * into a LINQ expression tree. A change to any of its dependency properties, and a RuleChanged
 * event from its current rule, is re-raised as FilterChanged so an owning filter stack can rebuild
 * its query. Filter resolves PropertyName against the parameter into one or more expressions,
 * applies the rule to each, and combines the results with AndAlso.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Markup;
using Sollavo.UI.Wpf.UI.FilterStack;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// Lets the rule be written as the element's child content in XAML.
    /// </summary>
    [ContentProperty("Rule")]
    public class PropertyFilter : DependencyObject, IPropertyFilter
    {
        /// <summary>
        /// All five properties share FilterPropertyChanged as their change callback.
        /// </summary>
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register("Rule", typeof(IFilterRule), typeof(PropertyFilter), new UIPropertyMetadata(null, FilterPropertyChanged));
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(PropertyFilter), new UIPropertyMetadata(string.Empty, FilterPropertyChanged));
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(PropertyFilter), new UIPropertyMetadata(string.Empty, FilterPropertyChanged));
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(PropertyFilter), new UIPropertyMetadata(false, FilterPropertyChanged));
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(PropertyFilter), new UIPropertyMetadata(true, FilterPropertyChanged));

        public IFilterRule Rule
        {
            get => (IFilterRule)GetValue(RuleProperty);
            set => SetValue(RuleProperty, value);
        }

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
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

        private static void FilterPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Only handle events directed at this class
            if (!(o is PropertyFilter filter))
            {
                return;
            }

            // The old rule is unhooked before the new one is hooked, so a replaced rule no longer
            // notifies this filter or holds a reference to it.
            if (e.Property == RuleProperty)
            {
                // Sink child filter updates
                if (e.OldValue is IFilterRule oldNotifier)
                {
                    oldNotifier.RuleChanged -= filter.OnRuleChanged;
                }

                if (e.NewValue is IFilterRule newNotifier)
                {
                    newNotifier.RuleChanged += filter.OnRuleChanged;
                }
            }

            // Disabling forces the filter inactive. If it was active, the nested set raises an
            // IsActiveChanged change before this call raises its own NotSpecified change, so listeners
            // see two events.
            if (e.Property == IsEnabledProperty && !(bool)e.NewValue)
            {
                filter.IsActive = false;
            }

            // Only a change of IsActive is reported as IsActiveChanged. Every other property, including
            // Rule, Caption and IsEnabled, is reported as NotSpecified.
            filter.OnFilterChanged(e.Property == IsActiveProperty ? FilterChangeSource.IsActiveChanged : FilterChangeSource.NotSpecified);
        }

        /// <summary>
        /// Changes inside the rule are always reported as NotSpecified.
        /// </summary>
        private void OnRuleChanged(object sender, EventArgs e)
        {
            OnFilterChanged();
        }

        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        protected void OnFilterChanged(FilterChangeSource source)
        {
            FilterChanged?.Invoke(this, new EventArgs<FilterChangeSource>(source));
        }

        protected void OnFilterChanged()
        {
            OnFilterChanged(FilterChangeSource.NotSpecified);
        }

        public Expression Filter(ParameterExpression param)
        {
            return Filter(param, false);
        }

        /// <summary>
        /// ignoreWeakRules only reaches a CompositeFilterRule; any other rule is applied as is.
        /// </summary>
        public Expression Filter(ParameterExpression param, bool ignoreWeakRules)
        {
            var compositeRule = Rule as CompositeFilterRule;

            // Rule must be set, since a non-composite rule is called directly.
            Expression Filter(Expression e) => compositeRule == null ? Rule.Filter(e) : compositeRule.Filter(e, ignoreWeakRules);

            // Builds one filtered expression for each expression GetPropertyExpressions returns
            // for the property name.
            IEnumerable<Expression> expressions = ExpressionExtensions
                .GetPropertyExpressions(PropertyName, param)
                .Select(e => Filter(e));

            // For example, two property expressions a and b give Rule(a) AndAlso Rule(b); an empty
            // sequence makes Aggregate throw, since no seed is given.
            return expressions?.Aggregate(Expression.AndAlso);
        }
    }
}
