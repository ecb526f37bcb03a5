/*
 * Gives secTaskHistory the inherited EntityBR behavior under the name "secTaskHistory".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTaskHistory: the uniform members of EntityBR.</summary>
    public class secTaskHistoriesBR : EntityBR<secTaskHistory, secTaskHistoriesBR>
    {
        public secTaskHistoriesBR() : base("secTaskHistory")
        {
        }

        public secTaskHistoriesBR(bool preventSecurity) : base("secTaskHistory")
        {
            // Assigned once base(...) has finished, so this flag overrides the one the base set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
