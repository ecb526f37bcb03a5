/*
 * Applies EntityBR to secWFActivityUser, passing "secWFActivityUser" as the entity name to the
 * base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFActivityUser: the uniform members of EntityBR.</summary>
    public class secWFActivityUsersBR : EntityBR<secWFActivityUser, secWFActivityUsersBR>
    {
        public secWFActivityUsersBR() : base("secWFActivityUser")
        {
        }

        public secWFActivityUsersBR(bool preventSecurity) : base("secWFActivityUser")
        {
            // Runs once the base constructor returns, so this value overrides whatever the base
            // set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
