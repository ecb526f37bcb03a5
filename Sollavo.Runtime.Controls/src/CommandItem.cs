using System.Collections.Generic;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// A category of the command picker: its caption (the manager's bucket name) and its commands.
    /// </summary>
    public class CommandItem
    {
        public string Caption { get; set; }

        public IEnumerable<SollavoCommandView> Commands { get; set; }
    }
}
