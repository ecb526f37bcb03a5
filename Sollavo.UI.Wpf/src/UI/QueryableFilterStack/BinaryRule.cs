/*
 * Builds a LINQ expression that compares the filtered expression with the rule's Value, using the
 * binary operator each subclass names. A scalar expression is compared directly. A collection
 * expression becomes an Enumerable.Any call whose predicate applies the same comparison to each
 * element. Strings and byte arrays count as scalars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    public abstract class BinaryRule : ExpressionRule
    {
        /// <summary>
        /// Any change to Value calls RaiseRuleChanged, inherited from ExpressionRule, so filters
        /// built from the old value can be rebuilt.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(BinaryRule), new UIPropertyMetadata(null, OnValuePropertyChanged));

        private static void OnValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var rule = o as BinaryRule;
            if (rule == null) return;

            rule.RaiseRuleChanged();
        }

        public abstract ExpressionType ExpressionType { get; }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Example: for a List&lt;int&gt; expression, GreaterThan and Value "5", Convert.ChangeType
        /// yields 5 and the result is Enumerable.Any(list, x =&gt; x &gt; 5); for an int expression
        /// the result is simply expression &gt; 5.
        /// </summary>
        public override Expression Filter(Expression expression)
        {
            var elementType = expression.Type;
            var isScalar = !IsNonScalar(elementType, out elementType);
            var value = Convert.ChangeType(Value, elementType);
            var rootParam = isScalar ? expression : Expression.Parameter(elementType);
            var innerExpression = Expression.MakeBinary(ExpressionType, rootParam, Expression.Constant(value));
            if (isScalar) return innerExpression;
            //need to use anyExtension method for enumerable rather than collection
            var anyExtentionMethod = typeof(Enumerable).GetMethods().Where(m => m.Name.Contains("Any") && m.GetParameters().Length == 2).SingleOrDefault().MakeGenericMethod(elementType);
            return Expression.Call(null, anyExtentionMethod, expression, innerExpression.ToLambda(rootParam as ParameterExpression));
        }

        private bool IsNonScalar(Type type, out Type elementType)
        {
            // String and byte[] implement IEnumerable but are compared as whole values, not
            // element by element.
            if (type == typeof(string) || type == typeof(byte[]))
            {
                elementType = type;
                return false;
            }
            if (type.IsArray) elementType = type.GetElementType();
            else elementType = type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
            if (elementType == null)
            {
                elementType = type;
                return false;
            }
            return true;
        }
    }
}
