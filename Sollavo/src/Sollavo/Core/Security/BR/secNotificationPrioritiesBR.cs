/*
 * Ties secNotificationPriority to EntityBR, passing the entity name "secNotificationPriority" to
 * the base from both constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secNotificationPriority: the uniform members of EntityBR.</summary>
    public class secNotificationPrioritiesBR : EntityBR<secNotificationPriority, secNotificationPrioritiesBR>
    {
        public secNotificationPrioritiesBR() : base("secNotificationPriority")
        {
        }

        public secNotificationPrioritiesBR(bool preventSecurity) : base("secNotificationPriority")
        {
            // Because this follows the base call, the value given here overrides whatever the base
            // constructor set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
