/*
 * Specialises EntityBR for secEventNotify by handing the entity name to the base constructor; the
 * class adds nothing else.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secEventNotify: the uniform members of EntityBR.</summary>
    public class secEventNotifiesBR : EntityBR<secEventNotify, secEventNotifiesBR>
    {
        public secEventNotifiesBR() : base("secEventNotify")
        {
        }

        /// <summary>
        /// Copies the caller's flag into the inherited PreventSecurity.
        /// </summary>
        public secEventNotifiesBR(bool preventSecurity) : base("secEventNotify")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
