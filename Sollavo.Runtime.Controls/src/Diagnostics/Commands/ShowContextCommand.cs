/*
 * Implements the "show-context" command. It prints the canonical uniform id of the current
 * evaluation context, or a notice that none has been set.
 */
using System.ComponentModel;
using Opt;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Shows the current evaluation context.
    /// </summary>
    [CommandAttribute("show-context")]
    [Description("Shows the current the Form and Sheet context that will be used during evaluations and add-watches.")]
    public class ShowContextCommand : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            // Checked because the context stays null until set-context succeeds.
            if (InspectorContext.EvaluationContext == null)
            {
                WriteLine("No evaluation context has been set");
                return;
            }
            WriteFormat("Context set to {0}", InspectorContext.EvaluationContext.UniformId.ToCanonicalString());
        }
    }
}
