/*
 * Implements the "show-history" command. It prints a header and then each command stored in the
 * command processor's history.
 */
using System.ComponentModel;
using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Displays the commands executed in the current session.
    /// </summary>
    [CommandAttribute("show-history")]
    [Description("Displays the commands that have been executed during the current session.")]
    public class ShowHistory : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            WriteLine("==== History ====");
            // History entries are printed in the order the history enumerates them.
            foreach (string command in InspectorContext.CommandProcessor.History.Commands)
            {
                WriteLine(command);
            }
        }
    }
}
