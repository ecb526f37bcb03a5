/*
 * Cancelable event arguments that add a ResetAllPackets flag for handlers to set or read.
 */
using System.ComponentModel;

namespace Sollavo.Runtime.Printing.Messages
{
    public class ShowResetPrintPacketsEventArgs : CancelEventArgs
    {
        public bool ResetAllPackets { get; set; }
    }
}
