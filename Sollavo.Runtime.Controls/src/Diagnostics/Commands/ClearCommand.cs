using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Clears the output window of the inspector.
    /// </summary>
    [CommandAttribute("clear")]
    [System.ComponentModel.Description("Clears the console output window.")]
    public class ClearCommand : InspectorCommandBase
    {
        /// <summary>
        /// Only the console output is cleared. Command history is left as it is.
        /// </summary>
        public override void Execute(string[] arguments)
        {
            InspectorContext.Output.Clear();
        }
    }
}
