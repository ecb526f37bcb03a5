using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// Builds the member expressions a filter's PropertyName names. The name may hold several
    /// names separated by FindFilter.MultipleProperiesSeparatorTokens; a name is dotted
    /// ("Client.Name"); "*" stands for every readable property; an empty name is the value itself.
    /// </summary>
    public static class ExpressionExtensions
    {
        public static IEnumerable<Expression> GetPropertyExpressions(this string propertyName, Expression param)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return new[] { param };
            }

            return propertyName
                .Split(FindFilter.MultipleProperiesSeparatorTokens.ToArray(), StringSplitOptions.RemoveEmptyEntries)
                .SelectMany(name => GetPathExpressions(name, param))
                .ToList();
        }

        public static LambdaExpression ToLambda(this Expression body, params ParameterExpression[] parameters)
        {
            return Expression.Lambda(body, parameters);
        }

        private static IEnumerable<Expression> GetPathExpressions(string path, Expression param)
        {
            if (path == FindFilter.AllPropertiesToken)
            {
                return param.Type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                    .Select(p => (Expression)Expression.Property(param, p));
            }

            Expression expression = param;
            foreach (var name in path.Split('.'))
            {
                var property = expression.Type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    // A name the type does not have contributes no condition.
                    return Enumerable.Empty<Expression>();
                }
                expression = Expression.Property(expression, property);
            }
            return new[] { expression };
        }
    }
}
