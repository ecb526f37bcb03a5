/*
 * Evaluates a formula string to a Variant with no context, with a navigable element as context, or
 * with a child id segment as context.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
  public interface IContextAwareFormulaEvaluator
  {
    Variant Evaluate(string formula);
    Variant Evaluate(string formula, INavigableByUniformId context);
    Variant Evaluate(string formula, IUniformIdSegment childContext);
  }
}
