/*
 * Builds a LINQ expression filter by applying a nested filter rule to one named property of the
 * incoming expression. RuleChanged is raised when either dependency property changes, and it is
 * also forwarded whenever the current nested rule raises its own RuleChanged. Listeners on this
 * rule therefore hear about edits anywhere beneath it and can rebuild the filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Markup;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// Applies the nested Rule to the property named PropertyName of the incoming expression.
    /// Replacing Rule or changing PropertyName raises RuleChanged.
    /// </summary>
    [ContentProperty("Rule")]
    public class PropertyRule : ExpressionRule
    {
        public static readonly DependencyProperty RuleProperty =
            DependencyProperty.Register("Rule", typeof(IFilterRule), typeof(PropertyRule), new UIPropertyMetadata(null, OnValuePropertyChanged));
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(PropertyRule), new UIPropertyMetadata(string.Empty, OnValuePropertyChanged));

        private static void OnValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is PropertyRule rule))
            {
                return;
            }

            // Only Rule carries a subscription. The handler moves from the old rule to the new
            // one, so a replaced rule stops triggering this one. A PropertyName change goes
            // straight to the notification.
            if (e.Property == RuleProperty)
            {
                if (e.OldValue is IFilterRule oldRule)
                {
                    oldRule.RuleChanged -= rule.OnNestedRuleChanged;
                }

                if (e.NewValue is IFilterRule newRule)
                {
                    newRule.RuleChanged += rule.OnNestedRuleChanged;
                }
            }

            rule.RaiseRuleChanged();
        }

        /// <summary>
        /// Passes a nested change upward so that it reaches whoever listens to the outermost rule.
        /// </summary>
        private void OnNestedRuleChanged(object sender, System.EventArgs e)
        {
            RaiseRuleChanged();
        }

        public IFilterRule Rule
        {
            get => (IFilterRule)GetValue(RuleProperty);
            set => SetValue(RuleProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        /// <summary>
        /// As in PropertyFilter, every expression produced for PropertyName gets the nested rule,
        /// and the results are joined with AndAlso.
        /// </summary>
        public override Expression Filter(Expression expression)
        {
            IEnumerable<Expression> expressions = ExpressionExtensions.GetPropertyExpressions(PropertyName, expression).Select(e => Rule.Filter(e));
            // Aggregate folds from the left, so three property expressions a, b and c give
            // (Rule(a) AndAlso Rule(b)) AndAlso Rule(c).
            return expressions?.Aggregate(Expression.AndAlso);
        }
    }
}
