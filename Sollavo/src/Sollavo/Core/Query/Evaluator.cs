using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Sollavo.Core.Query
{
    /// <summary>
    /// Partial evaluation of a query expression: every subtree that does not depend on a lambda
    /// parameter (captured locals, member reads, method calls on them) is run now and replaced by
    /// its value as a constant, so a translator sees values instead of closures.
    /// </summary>
    public static class Evaluator
    {
        public static Expression PartialEval(Expression expression)
        {
            return PartialEval(expression, CanBeEvaluatedLocally);
        }

        public static Expression PartialEval(Expression expression, Func<Expression, bool> canBeEvaluated)
        {
            return new SubtreeEvaluator(new Nominator(canBeEvaluated).Nominate(expression)).Eval(expression);
        }

        private static bool CanBeEvaluatedLocally(Expression expression)
        {
            return expression.NodeType != ExpressionType.Parameter;
        }

        /// <summary>
        /// Replaces each nominated subtree by the constant it evaluates to.
        /// </summary>
        private class SubtreeEvaluator : ExpressionVisitor
        {
            private readonly HashSet<Expression> _candidates;

            internal SubtreeEvaluator(HashSet<Expression> candidates)
            {
                _candidates = candidates;
            }

            internal Expression Eval(Expression expression)
            {
                return Visit(expression);
            }

            public override Expression Visit(Expression node)
            {
                if (node == null)
                    return null;
                return _candidates.Contains(node) ? Evaluate(node) : base.Visit(node);
            }

            private static Expression Evaluate(Expression e)
            {
                if (e.NodeType == ExpressionType.Constant)
                    return e;

                var lambda = Expression.Lambda(e);
                return Expression.Constant(lambda.Compile().DynamicInvoke(null), e.Type);
            }
        }

        /// <summary>
        /// Finds, bottom up, the largest subtrees that contain no lambda parameter.
        /// </summary>
        private class Nominator : ExpressionVisitor
        {
            private readonly Func<Expression, bool> _canBeEvaluated;
            private HashSet<Expression> _candidates;
            private bool _cannotBeEvaluated;

            internal Nominator(Func<Expression, bool> canBeEvaluated)
            {
                _canBeEvaluated = canBeEvaluated;
            }

            internal HashSet<Expression> Nominate(Expression expression)
            {
                _candidates = new HashSet<Expression>();
                Visit(expression);
                return _candidates;
            }

            public override Expression Visit(Expression node)
            {
                if (node == null)
                    return null;

                var saved = _cannotBeEvaluated;
                _cannotBeEvaluated = false;
                base.Visit(node);
                if (!_cannotBeEvaluated)
                {
                    if (_canBeEvaluated(node))
                        _candidates.Add(node);
                    else
                        _cannotBeEvaluated = true;
                }
                _cannotBeEvaluated |= saved;
                return node;
            }
        }
    }
}
