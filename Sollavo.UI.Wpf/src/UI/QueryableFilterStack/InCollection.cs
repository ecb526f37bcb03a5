/*
 * Turns a collection into a string membership test. The incoming expression is compared with
 * Prefix + item + Suffix for each item, and the comparisons are joined with OrElse. Replacing
 * Collection, Prefix or Suffix raises RuleChanged through the shared callback; changing the
 * collection's contents does not.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Collections;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    public class InCollection : ExpressionRule
    {
        public static readonly DependencyProperty CollectionProperty = DependencyProperty.Register(
            "Collection", typeof (IEnumerable), typeof (InCollection), new UIPropertyMetadata(null,
                                                                                CollectionPropertyChanged));

        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register(
            "Prefix", typeof (string), typeof (InCollection), new UIPropertyMetadata(string.Empty,
                CollectionPropertyChanged));

        public static readonly DependencyProperty SuffixProperty = DependencyProperty.Register(
            "Suffix", typeof (string), typeof (InCollection), new UIPropertyMetadata(string.Empty,
                CollectionPropertyChanged));


        public string Prefix
        {
            get => (string) GetValue(PrefixProperty);
            set => SetValue(PrefixProperty, value);
        }

        public string Suffix
        {
            get => (string) GetValue(SuffixProperty);
            set => SetValue(SuffixProperty, value);
        }

        public IEnumerable Collection
        {
            get => (IEnumerable) GetValue(CollectionProperty);
            set => SetValue(CollectionProperty, value);
        }

        private static void CollectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var filter = d as InCollection;
            if (filter == null) return;
            filter.RaiseRuleChanged();

        }

        public override Expression Filter(Expression expression)
        {
            // With no collection, or with an empty one (see the return below), the test compares
            // with the empty string instead of returning null.
            if(Collection == null)
            {
                return Expression.Equal(expression, Expression.Constant(string.Empty));
            }

            Expression expr = null;
            foreach (var value in Collection)
            {
                // With Prefix "A", Suffix "" and items 1 and 2, the result is expr == "A1" || expr
                // == "A2". A null item contributes just Prefix + Suffix. The constants are typed
                // string, so the incoming expression must be a string expression or
                // Expression.Equal throws.
                var constExpression =
                    Expression.Constant(Prefix + value + Suffix, typeof(string));
                var e = Expression.Equal(expression, constExpression);

                expr = expr == null ? e : Expression.OrElse(expr, e);
            }

            return expr ?? Expression.Equal(expression, Expression.Constant(string.Empty));

        }
    }
}
