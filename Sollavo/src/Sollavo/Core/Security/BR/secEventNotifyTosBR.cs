/*
 * Binds EntityBR to secEventNotifyTo by passing that name to the base constructor; the class
 * declares only constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secEventNotifyTo: the uniform members of EntityBR.</summary>
    public class secEventNotifyTosBR : EntityBR<secEventNotifyTo, secEventNotifyTosBR>
    {
        public secEventNotifyTosBR() : base("secEventNotifyTo")
        {
        }

        /// <summary>
        /// Only this constructor sets PreventSecurity, using the value the caller supplies.
        /// </summary>
        public secEventNotifyTosBR(bool preventSecurity) : base("secEventNotifyTo")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
