/*
 * Binds secNotification records to the shared EntityBR logic under the name "secNotification".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secNotification: the uniform members of EntityBR.</summary>
    public class secNotificationsBR : EntityBR<secNotification, secNotificationsBR>
    {
        public secNotificationsBR() : base("secNotification")
        {
        }

        public secNotificationsBR(bool preventSecurity) : base("secNotification")
        {
            // Set after base construction, so this flag wins over any value the base assigned.
            this.PreventSecurity = preventSecurity;
        }
    }
}
