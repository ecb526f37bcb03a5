/*
 * Event arguments holding copy repositories keyed by name.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Printing.Storage;

namespace Sollavo.Runtime.Printing.Messages
{
    public class ShowPrintPacketsEventArgs : EventArgs 
    {
        public Dictionary<string, IPrintCopyRepository> ChangedSettings { get; private set; }

        public ShowPrintPacketsEventArgs()
        {
            // The setter is private and only this constructor assigns it, so ChangedSettings is
            // never null and callers add entries rather than replace it.
            ChangedSettings = new Dictionary<string, IPrintCopyRepository>();
        }
    }
}
