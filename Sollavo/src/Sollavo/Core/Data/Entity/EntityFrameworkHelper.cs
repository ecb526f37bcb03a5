/*
 * Walks an include lambda and appends each property it passes, in path order, to the caller's
 * list.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace SOLLAVO.Core
{
    /// <summary>Reads an include path (x =&gt; x.A.B, x =&gt; x.List.First().C) as the chain of
    /// properties it walks, outermost first.</summary>
    internal static class EntityFrameworkHelper
    {
        internal static void CollectRelationalMembers(Expression expression, IList<SOLLAVO.Core.Data.Entity.ExtendedPropertyInfo> members)
        {
            switch (expression)
            {
                case LambdaExpression lambda:
                    CollectRelationalMembers(lambda.Body, members);
                    break;
                // Casts and conversions are looked through to their operand.
                case UnaryExpression unary:
                    CollectRelationalMembers(unary.Operand, members);
                    break;
                case MemberExpression member:
                    // Recursing into the owner first puts outer properties ahead: for x => x.A.B,
                    // A is added before B, and the parameter x matches no case and adds nothing.
                    if (member.Expression != null)
                        CollectRelationalMembers(member.Expression, members);
                    if (member.Member is PropertyInfo property)
                    {
                        var info = new SOLLAVO.Core.Data.Entity.ExtendedPropertyInfo(property);
                        // A path that reaches the same property twice adds it once, as judged by
                        // ExtendedPropertyInfo equality.
                        if (!members.Contains(info)) members.Add(info);
                    }
                    break;
                case MethodCallExpression call:
                    // First(), Select(x => x.B)…: the source, then the selector's path.
                    foreach (var argument in call.Arguments)
                        CollectRelationalMembers(argument, members);
                    break;
            }
        }
    }
}
