/*
 * Binds EntityBR to secCompAppHistory by passing the entity name to the base constructor; the
 * class declares only constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompAppHistory: the uniform members of EntityBR.</summary>
    public class secCompAppHistoriesBR : EntityBR<secCompAppHistory, secCompAppHistoriesBR>
    {
        public secCompAppHistoriesBR() : base("secCompAppHistory")
        {
        }

        /// <summary>
        /// Sets the base's PreventSecurity from the argument; without it the base's default
        /// applies.
        /// </summary>
        public secCompAppHistoriesBR(bool preventSecurity) : base("secCompAppHistory")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
