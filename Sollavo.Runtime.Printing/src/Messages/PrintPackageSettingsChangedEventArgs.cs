/*
 * Event arguments that carry a package name together with an IPrintCopyRepository instance.
 */
using System;
using Sollavo.Runtime.Printing.Storage;

namespace Sollavo.Runtime.Printing.Messages
{
    public class PrintPackageSettingsChangedEventArgs : EventArgs
    {
        public string PackageName { get; set; }
        public IPrintCopyRepository CopyRepository { get; set; }
    }
}
