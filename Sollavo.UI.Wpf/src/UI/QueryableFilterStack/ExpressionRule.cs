using System;
using System.Linq.Expressions;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// Base for the rules of the queryable filter stack: a rule turns the expression of a value
    /// into a condition on it, so the filter can run inside a query provider. Rules are
    /// dependency objects so their settings can be bound in XAML.
    /// </summary>
    public abstract class ExpressionRule : DependencyObject, IFilterRule
    {
        public event EventHandler RuleChanged;

        public void RaiseRuleChanged()
        {
            var handler = RuleChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        public abstract Expression Filter(Expression expression);
    }
}
