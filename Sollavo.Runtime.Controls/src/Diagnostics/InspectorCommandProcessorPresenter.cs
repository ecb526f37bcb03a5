/*
 * Console presenter that splits typed text into arguments and runs it as an inspector command
 * through OptParser with the shared InspectorCommandContext. It offers completions once a known
 * command name has been followed by a space. Completions come from one cached instance per
 * inspector command type and are delivered through IntellisenseGathered, while
 * PreviewCommandEntered fires before each command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Opt;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Controls.Diagnostics.Commands;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public class InspectorCommandProcessorPresenter : ConsolePresenter<InspectorCommandContext>
    {
        /// <summary>
        /// Matches either a run of characters with no whitespace or quotes, or a whole double- or
        /// single-quoted string. The quotes stay in the matched value, so watch "a b" yields watch
        /// and "a b" with its quotes.
        /// </summary>
        static readonly Regex Splitter = new Regex("[^\\s\"']+|\"([^\"]*)\"|'([^']*)'", RegexOptions.Compiled, Constants.RegexTimeout);
        static readonly ILog Log = LogFactory.Create(LogTypes.Debugger);
        public event EventHandler<IntellisenseEventArgs> IntellisenseGathered = delegate { };
        public event EventHandler PreviewCommandEntered = delegate { };
        /// <summary>
        /// Static, so the command instances are built once and shared by every presenter, and their
        /// Context is overwritten before each use.
        /// </summary>
        static Dictionary<Type, InspectorCommandBase> _intellisenseCmdCache;

        public InspectorCommandProcessorPresenter(TextBox textbox)
            : base(textbox)
        {
        }

        public override void DisplayIntellisense(string partialCmd)
        {
            var results = GetIntellisense(partialCmd);
            IntellisenseGathered(this, new IntellisenseEventArgs(results));
        }

        IEnumerable<string> GetIntellisense(string partialCmd)
        {
            if (String.IsNullOrWhiteSpace(partialCmd))
                return null;

            if (_intellisenseCmdCache == null)
            {
                _intellisenseCmdCache = new Dictionary<Type, InspectorCommandBase>();
                foreach (var t in CommandAttribute.LocateAllCommands().Where(x => x.IsSubclassOf(typeof(InspectorCommandBase))))
                {
                    // Requires each such command type to have a parameterless constructor.
                    _intellisenseCmdCache.Add(t, Activator.CreateInstance(t) as InspectorCommandBase);
                }
            }

            var args = SplitArgs(partialCmd);
            var cmd = CommandAttribute.LocateCommand(args.FirstOrDefault());
            if (cmd == null)
                return null;

            // Completions are offered only after a trailing space, once the user has finished
            // typing an argument.
            if (!partialCmd.EndsWith(" "))
                return null;

            InspectorCommandBase inspectorCommand;
            if (!_intellisenseCmdCache.TryGetValue(cmd, out inspectorCommand) || inspectorCommand == null)
                return null;

            inspectorCommand.Context = this.Context;
            try
            {
                var result = inspectorCommand.GetIntellisense(args.Skip(1).ToArray());
                if (!result.Any())
                    return null;

                return result;
            }
            catch (Exception e)
            {
                Log.InfoException(string.Format("Inspector Intellisense Exception: {0}", e.Message), e);
                return null;
            }
        }

        public override void ProcessCommand(string cmd)
        {
            try
            {
                PreviewCommandEntered(this, new EventArgs());

                // Empty input runs help without setting any command context.
                if(String.IsNullOrEmpty(cmd))
                    OptParser.ExecuteCommand(new[] { "help" }, null);
                else OptParser.ExecuteCommand(SplitArgs(cmd), c => c.Context = Context);
            }
            catch (Exception e)
            {
                // Errors from parsing or running a command are written to Output instead of
                // propagating, which requires Output to be set.
                Context.Output.WriteLine(string.Format("CMD ERROR: {0} - {1}", cmd, e.Message));
            }
        }

        static IEnumerable<string> SplitArgs(string cmd)
        {
            var matches = Splitter.Matches(cmd);
            var args = new List<string>();

            foreach (Match m in matches)
            {
                args.Add(m.Value.Trim());
            }
            return args;
        }
    }

    public class IntellisenseEventArgs : EventArgs
    {
        public IntellisenseEventArgs(IEnumerable<string> entries)
        {
            // A null list, as GetIntellisense returns when it has nothing to offer, becomes an
            // empty sequence.
            Entries = entries ?? Enumerable.Empty<string>();
        }

        public bool HasEntries { get { return Entries.Any(); } }
        public IEnumerable<string> Entries { get; private set; }
    }
}
