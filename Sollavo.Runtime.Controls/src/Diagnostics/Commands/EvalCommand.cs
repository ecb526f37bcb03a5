/*
 * Implements the "eval" inspector command. It joins the Formula argument with any remaining
 * arguments, evaluates the result in the current evaluation context or in the formset when none is
 * set, and writes the value as a string.
 */
using System.ComponentModel;
using Opt;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Evaluates a formula in the current evaluation context, or the formset when no context is set.
    /// </summary>
    [CommandAttribute("eval")]
    [Description("Evaluates the passed in formula and displays the result.")]
    public class EvalCommand : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            INavigableByUniformId context = InspectorContext.EvaluationContext;
            if (context == null)
            {
                // Falling back to the formset means eval works even before set-context has been
                // run.
                context = InspectorContext.Formset;
            }
            // Extra arguments are appended to Formula through ContactArgs, so a formula typed over
            // several tokens is rebuilt before evaluation.
            var result = InspectorContext.Inspector.Evaluate(Formula + ContactArgs(arguments), context);
            WriteLine(result.AsString);
        }

        [Argument(Name = "Formula", Optional = false, OrderIndex = 1)]
        [Description("The formula to evaluate.")]
        public string Formula { get; set; }
    }
}
