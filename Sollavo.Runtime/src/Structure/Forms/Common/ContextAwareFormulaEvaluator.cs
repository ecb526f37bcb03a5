/*
 * Evaluates formula strings against a navigable context, using an inspector taken from the
 * formset. The one- and two-argument overloads pick a context, either the stored one or its child
 * for a segment, and pass it to the three-argument overload.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.UniformIds;

namespace  Sollavo.Runtime.Structure.Forms.Common
{
  public class ContextAwareFormulaEvaluator : IContextAwareFormulaEvaluator
  {
    private IFormsetInspector _inspector;

    public INavigableByUniformId EvaluationContext { get; private set;}
    public IFormset Formset { get; private set;}

    public ContextAwareFormulaEvaluator(IFormset formset, INavigableByUniformId evaluationContext)
    {
      Formset = formset;
      EvaluationContext = evaluationContext;
    }

    public Variant Evaluate( string formula )
    {
      return Evaluate(formula, EvaluationContext);
    }

    public Variant Evaluate( string formula, IUniformIdSegment childSegment )
    {
      // A child that is not an INavigableByUniformId becomes null after this cast, so the call
      // returns null.
      var context = EvaluationContext.GetChild(childSegment) as INavigableByUniformId;

      return Evaluate( formula, context );
    }

    public Variant Evaluate( string formula, INavigableByUniformId context )
    {
      // A missing formset or context gives null instead of an exception, and the inspector is
      // never fetched in that case.
      if (Formset == null || context == null)
        return null;

      if (_inspector == null)
      {
        // Looked up on first use and kept.
        _inspector = Formset.GetInspector();
      }
      
      return _inspector.Evaluate(formula, context);
    }
  }
}
