/*
 * Turns a LINQ query tree into a text filter by walking it with the ExpressionVisitor overrides,
 * each of which appends to one shared StringBuilder. Translate resets that builder, visits the
 * whole tree and returns what was written. Where calls recurse into their source first, lambdas
 * pass on to their bodies, binary nodes wrap their operands, and members and constants write the
 * leaves. Any node kind without an override here falls to the base visitor.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Sollavo.Core.Storage.Query
{
    /// <summary>
    /// Writes a descriptor query as text: the Where conditions of the query, with members by name,
    /// constants as literals (strings quoted with quotes doubled, null as NULL) and the operators
    /// AND, OR, NOT, =, &lt;&gt;, &lt;, &lt;=, &gt;, &gt;=; e.g. d =&gt; d.Name == "W2" &amp;&amp; d.Year &gt; 2019
    /// gives (Name = 'W2' AND Year &gt; 2019). Run Evaluator.PartialEval first so that captured
    /// values arrive as constants. Other kinds of expression are not supported.
    /// </summary>
    public class DescriptorQueryExpressionTranslator : ExpressionVisitor, IDescriptorExpressionTranslator
    {
        /// <summary>
        /// Shared by every Visit override and replaced on each Translate call, so one instance must
        /// not translate two expressions at the same time.
        /// </summary>
        private StringBuilder _text;

        public string Translate(Expression expression)
        {
            _text = new StringBuilder();
            Visit(expression);
            return _text.ToString();
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            // Chained Where calls nest, with the inner call as Arguments[0]. Visiting the source
            // first writes the earlier conditions first: q.Where(a).Where(b) gives "A AND B".
            if (node.Method.DeclaringType == typeof(Queryable) && node.Method.Name == "Where")
            {
                var earlier = _text.Length;
                Visit(node.Arguments[0]);
                // The root source is a constant that writes nothing, so the first Where adds no
                // leading AND.
                if (_text.Length > earlier)
                    _text.Append(" AND ");
                // The lambda arrives wrapped in a Quote node.
                Visit(StripQuotes(node.Arguments[1]));
                return node;
            }

            throw new NotSupportedException($"The method '{node.Method.Name}' is not supported in a descriptor query.");
        }

        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            Visit(node.Body);
            return node;
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            switch (node.NodeType)
            {
                case ExpressionType.Not:
                    _text.Append("NOT ");
                    Visit(node.Operand);
                    return node;
                // Convert is passed through, so a converted member or value is written just as it
                // is.
                case ExpressionType.Convert:
                case ExpressionType.Quote:
                    Visit(node.Operand);
                    return node;
                default:
                    throw new NotSupportedException($"The operator '{node.NodeType}' is not supported in a descriptor query.");
            }
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            // Every binary node gets its own parentheses, so nesting survives without precedence
            // rules: a || b && c gives (a OR (b AND c)).
            _text.Append('(');
            Visit(node.Left);
            _text.Append(' ').Append(Operator(node)).Append(' ');
            Visit(node.Right);
            _text.Append(')');
            return node;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Only a member read directly off the lambda parameter is allowed. A chain such as
            // d.Owner.Name fails, because its inner expression is a member, not a parameter.
            if (node.Expression != null && node.Expression.NodeType == ExpressionType.Parameter)
            {
                _text.Append(node.Member.Name);
                return node;
            }

            throw new NotSupportedException($"The member '{node.Member.Name}' is not supported in a descriptor query.");
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            // The query source itself is a constant; it adds no condition.
            if (node.Value is IQueryable)
                return node;

            _text.Append(Literal(node.Value));
            return node;
        }

        private static string Operator(BinaryExpression node)
        {
            switch (node.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.And:
                    return "AND";
                case ExpressionType.OrElse:
                case ExpressionType.Or:
                    return "OR";
                case ExpressionType.Equal:
                    return "=";
                case ExpressionType.NotEqual:
                    return "<>";
                case ExpressionType.LessThan:
                    return "<";
                case ExpressionType.LessThanOrEqual:
                    return "<=";
                case ExpressionType.GreaterThan:
                    return ">";
                case ExpressionType.GreaterThanOrEqual:
                    return ">=";
                default:
                    throw new NotSupportedException($"The operator '{node.NodeType}' is not supported in a descriptor query.");
            }
        }

        private static string Literal(object value)
        {
            // Order matters here: Enum, Guid and DateTime are all IFormattable, so they must be
            // matched first to get quoted. An enum value is written as its name, for example
            // 'Open'.
            if (value == null)
                return "NULL";
            if (value is bool flag)
                return flag ? "1" : "0";
            if (value is string || value is char || value is Guid || value is Enum)
                return "'" + value.ToString().Replace("'", "''") + "'";
            if (value is DateTime date)
                return "'" + date.ToString("o", CultureInfo.InvariantCulture) + "'";
            // Numbers use the invariant culture, so 2.5 stays "2.5" whatever the current culture
            // is.
            if (value is IFormattable formattable)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return "'" + value.ToString().Replace("'", "''") + "'";
        }

        private static Expression StripQuotes(Expression e)
        {
            // A loop is used so that nested quotes are also removed.
            while (e.NodeType == ExpressionType.Quote)
                e = ((UnaryExpression)e).Operand;
            return e;
        }
    }
}
