using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Markup;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// A rule made of other rules, whose conditions are joined by Combine. Adding, removing or
    /// changing a child rule raises RuleChanged. A weak rule is one that cannot build a condition
    /// for the expression it is given (it throws); when weak rules are ignored such a rule is
    /// left out and the others still filter.
    /// </summary>
    [ContentProperty("Rules")]
    public abstract class CompositeFilterRule : ExpressionRule
    {
        protected CompositeFilterRule()
        {
            Rules = new ObservableCollection<IFilterRule>();
            Rules.CollectionChanged += OnRulesChanged;
        }

        public ObservableCollection<IFilterRule> Rules { get; private set; }

        public override Expression Filter(Expression expression)
        {
            return Filter(expression, false);
        }

        public Expression Filter(Expression expression, bool ignoreWeakRules)
        {
            var expressions = Rules
                .Select(r => Filter(r, expression, ignoreWeakRules))
                .Where(e => e != null)
                .ToList();
            return Combine(expressions);
        }

        /// <summary>
        /// Joins the conditions of the child rules into one.
        /// </summary>
        protected abstract Expression Combine(IList<Expression> expressions);

        private static Expression Filter(IFilterRule rule, Expression expression, bool ignoreWeakRules)
        {
            var composite = rule as CompositeFilterRule;
            if (!ignoreWeakRules)
                return composite != null ? composite.Filter(expression, false) : rule.Filter(expression);

            try
            {
                return composite != null ? composite.Filter(expression, true) : rule.Filter(expression);
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is InvalidCastException || e is FormatException || e is NotSupportedException)
            {
                return null;
            }
        }

        private void OnRulesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IFilterRule rule in e.OldItems)
                    rule.RuleChanged -= OnChildRuleChanged;
            if (e.NewItems != null)
                foreach (IFilterRule rule in e.NewItems)
                    rule.RuleChanged += OnChildRuleChanged;
            RaiseRuleChanged();
        }

        private void OnChildRuleChanged(object sender, EventArgs e)
        {
            RaiseRuleChanged();
        }
    }

    /// <summary>
    /// Matches when every child rule matches; with no child rules it matches everything.
    /// </summary>
    public class All : CompositeFilterRule
    {
        protected override Expression Combine(IList<Expression> expressions)
        {
            return expressions.Any() ? expressions.Aggregate(Expression.AndAlso) : Expression.Constant(true);
        }
    }
}
