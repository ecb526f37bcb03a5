/*
 * Cancelable event arguments that add a settings-availability flag for handlers.
 */
using System.ComponentModel;

namespace Sollavo.Runtime.Printing.Messages
{
    public class ClientPortalSettingsEventArgs : CancelEventArgs
    {
        public bool HasSettingsAvailable { get; set; }
    }
}
