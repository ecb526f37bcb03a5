/*
 * Implements the "trace-events" command by asking the inspector context's event window to display
 * itself.
 */
using System.ComponentModel;
using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Displays the runtime event trace window.
    /// </summary>
    [CommandAttribute("trace-events")]
    [Description("Controls the tracing of events in the runtime and displays a trace window.")]
    public class TraceEventsCommand : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            // No arguments are read, so any passed to the command are ignored.
            InspectorContext.EventWindow.Display();
        }
    }
}
