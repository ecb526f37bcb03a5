/*
 * Filter rule that matches a string, or a sequence of strings, against the space-separated words
 * of Value. A string matches if it starts with any of the words, and a sequence matches if any of
 * its elements does. Changing Value raises RuleChanged, so owning filters rebuild their
 * expressions.
 */
namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Windows;
    using Expression = System.Linq.Expressions.Expression;

    public class StartsWith : ExpressionRule, IValueFilterRule
    {
        private static readonly MethodInfo _method = typeof(string).GetMethod("StartsWith", new[] { typeof(string) });

        /// <summary>
        /// Picks the Enumerable.Any overload that takes a predicate (two parameters) and closes it
        /// over string.
        /// </summary>
        private static readonly MethodInfo _anyMethod = typeof(Enumerable)
            .GetMethods()
            .SingleOrDefault(m => m.Name.Contains("Any") && m.GetParameters().Length == 2)
            .MakeGenericMethod(typeof(string));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(StartsWith), new UIPropertyMetadata(null, OnValuePropertyChanged));

        private static void OnValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is StartsWith rule))
            {
                return;
            }

            rule.RaiseRuleChanged();
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public override Expression Filter(Expression param)
        {
            // Returns null, meaning no condition, when Value is null or the parameter is neither a
            // string nor an IEnumerable<string>; callers must handle a null result.
            if (this.Value == null || param.Type != typeof(string) && !param.Type.ImplementsGenericInterface(typeof(IEnumerable<>), typeof(string)))
            {
                return null;
            }

            var isString = param.Type == typeof(string);
            // For a sequence, a fresh string parameter stands for each element inside the Any
            // predicate.
            Expression eachString = isString ? param : Expression.Parameter(typeof(string));

            // For example, "ab  cd" splits into "ab" and "cd", giving s.StartsWith("ab") OrElse
            // s.StartsWith("cd"); a Value of only spaces gives no words and so null.
            var words = Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }

            Expression expressions = words
                .Select(v => (Expression)Expression.Call(eachString, _method, Expression.Constant(v)))
                .Aggregate(Expression.OrElse);
            // For a sequence, the OR expression is wrapped as a lambda over the element parameter
            // and passed to Any with the sequence.
            return isString ? expressions : Expression.Call(null, _anyMethod, param, expressions.ToLambda(eachString as ParameterExpression));
        }
    }
}
