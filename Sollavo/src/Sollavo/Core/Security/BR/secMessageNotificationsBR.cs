/*
 * Puts secMessageNotification records under the common EntityBR rules, registering them with the
 * base as "secMessageNotification".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMessageNotification: the uniform members of EntityBR.</summary>
    public class secMessageNotificationsBR : EntityBR<secMessageNotification, secMessageNotificationsBR>
    {
        public secMessageNotificationsBR() : base("secMessageNotification")
        {
        }

        public secMessageNotificationsBR(bool preventSecurity) : base("secMessageNotification")
        {
            // This assignment follows the base constructor, so the value passed in overrides any
            // set by the base.
            this.PreventSecurity = preventSecurity;
        }
    }
}
