/*
 * Base for inspector console commands. It exposes the command's Context as an
 * InspectorCommandContext and offers output helpers, argument joining and quote trimming.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Opt;

namespace Sollavo.Runtime.Controls.Diagnostics.Commands
{
    /// <summary>
    /// Base class for commands executed by the inspector console.
    /// </summary>
    public abstract class InspectorCommandBase : ICommand
    {
        public abstract void Execute(string[] arguments);

        /// <summary>
        /// The "as" cast yields null when Context is not an InspectorCommandContext, and every
        /// helper that writes output then throws.
        /// </summary>
        protected InspectorCommandContext InspectorContext
        {
            get { return Context as InspectorCommandContext; }
        }

        public object Context { get; set; }

        protected void WriteFormat(string format, params object[] args)
        {
            InspectorContext.Output.WriteLine(string.Format(format, args));
        }

        protected void WriteLine(string text)
        {
            InspectorContext.Output.WriteLine(text);
        }

        /// <summary>
        /// Trim removes double quotes only at the start and end, so "Form A" becomes Form A; a null
        /// input returns null.
        /// </summary>
        protected static string RemoveQuotes(string text)
        {
            return text?.Trim('"');
        }

        protected static string ContactArgs(IEnumerable<string> arguments)
        {
            return arguments.JoinWithDelimiter(string.Empty, string.Empty, string.Empty, true);
        }

        public virtual IEnumerable<string> GetIntellisense(string[] args)
        {
            return Enumerable.Empty<string>();
        }
    }
}
