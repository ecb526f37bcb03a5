/*
 * Supplies secMembershipLevel with the generic EntityBR members, identified to the base by the
 * string "secMembershipLevel".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMembershipLevel: the uniform members of EntityBR.</summary>
    public class secMembershipLevelsBR : EntityBR<secMembershipLevel, secMembershipLevelsBR>
    {
        public secMembershipLevelsBR() : base("secMembershipLevel")
        {
        }

        public secMembershipLevelsBR(bool preventSecurity) : base("secMembershipLevel")
        {
            // The body runs after base(...), letting the caller's flag override base construction.
            this.PreventSecurity = preventSecurity;
        }
    }
}
