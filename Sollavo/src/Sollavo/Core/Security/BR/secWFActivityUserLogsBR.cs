/*
 * Supplies secWFActivityUserLog with the generic EntityBR members, naming the entity
 * "secWFActivityUserLog" for the base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFActivityUserLog: the uniform members of EntityBR.</summary>
    public class secWFActivityUserLogsBR : EntityBR<secWFActivityUserLog, secWFActivityUserLogsBR>
    {
        public secWFActivityUserLogsBR() : base("secWFActivityUserLog")
        {
        }

        public secWFActivityUserLogsBR(bool preventSecurity) : base("secWFActivityUserLog")
        {
            // Set after base construction, so the caller's flag wins over the base's value.
            this.PreventSecurity = preventSecurity;
        }
    }
}
