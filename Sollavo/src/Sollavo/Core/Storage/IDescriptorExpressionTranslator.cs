/*
 * Translates a LINQ expression tree into a string.
 */
using System.Linq.Expressions;

namespace Sollavo.Core.Storage
{
    public interface IDescriptorExpressionTranslator
    {
        string Translate(Expression expression);
    }
}
