/*
 * Ties secMemberModuleCompCover records to the generic EntityBR rules, naming the entity
 * "secMemberModuleCompCover" in both constructors so the base sees the same name either way.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMemberModuleCompCover: the uniform members of EntityBR.</summary>
    public class secMemberModuleCompCoversBR : EntityBR<secMemberModuleCompCover, secMemberModuleCompCoversBR>
    {
        public secMemberModuleCompCoversBR() : base("secMemberModuleCompCover")
        {
        }

        public secMemberModuleCompCoversBR(bool preventSecurity) : base("secMemberModuleCompCover")
        {
            // Assigned after the base constructor returns, so the caller's choice wins.
            this.PreventSecurity = preventSecurity;
        }
    }
}
