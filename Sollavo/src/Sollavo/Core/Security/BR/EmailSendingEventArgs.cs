using System;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>Passed to IntegrationAppsBR before a validation email is sent.</summary>
    public class EmailSendingEventArgs : EventArgs
    {
    }
}
