/*
 * Implements the "save-history" command. It writes every command in the processor's history to the
 * named file, one line each, creating the target directory first when it is missing.
 */
using System.ComponentModel;
using System.IO;
using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Saves the inspector command history to a file.
    /// </summary>
    [CommandAttribute("save-history")]
    [Description("Saves the command history to the specified file.")]
    public class SaveHistory : InspectorCommandBase
    {
        public override void Execute(string[] arguments)
        {
            var file = new FileInfo(FileName);
            // WriteAllLines does not create directories, so the directory is created here.
            if (!file.Directory.Exists)
            {
                file.Directory.Create();
            }
            // WriteAllLines replaces any existing file of that name.
            File.WriteAllLines(file.FullName, InspectorContext.CommandProcessor.History.Commands);
        }

        [Argument(Name = "Filename", Optional = false, OrderIndex = 1)]
        [Description("Name of the file the history will be saved too.  Should include the full path.")]
        public string FileName { get; set; }
    }
}
