using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Loads a command history file into the inspector, optionally executing each command.
    /// </summary>
    [CommandAttribute("load-history")]
    [Description("Loads the command history from the specified file and optionally executes each command.")]
    public class LoadHistory : InspectorCommandBase
    {
        /// <summary>
        /// Full paths of the files whose lines are being executed, so that a line that executes one of
        /// them again (a history saved over the file it was loaded from) does not load it without end.
        /// </summary>
        static readonly HashSet<string> FilesExecuting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A missing file is reported and nothing is loaded. Lines are processed in file order.
        /// </summary>
        public override void Execute(string[] arguments)
        {
            if (!new FileInfo(FileName).Exists)
            {
                WriteLine(string.Format("Unable to find the specified command history flie {0}", FileName));
                return;
            }
            string[] lines = File.ReadAllLines(FileName);
            ICommandProcessor processor = InspectorContext.CommandProcessor;
            string fullName = Path.GetFullPath(FileName);
            if (ExecuteHistory && !FilesExecuting.Add(fullName))
            {
                WriteLine(string.Format("The command history file {0} is already being executed", FileName));
                return;
            }
            foreach (string line in lines)
            {
                // Without -e, lines are only added to history. With -e, each line is executed
                // through the processor, which can itself record it.
                if (!ExecuteHistory)
                {
                    processor.History.Add(line);
                }
                else
                {
                    // A history line that runs load-history again is processed like any other
                    // command, except that a file still being executed is not executed again.
                    processor.ProcessCommand(line);
                }
            }
            if (ExecuteHistory)
            {
                FilesExecuting.Remove(fullName);
            }
        }

        [Argument(Name = "Filename", Optional = false, OrderIndex = 1)]
        [Description("File name to save the history to.")]
        public string FileName { get; set; }

        [BooleanOption("-e")]
        [BooleanOption("--execute")]
        [Description("Execute each command as the history is loaded.")]
        public bool ExecuteHistory { get; set; }
    }
}
