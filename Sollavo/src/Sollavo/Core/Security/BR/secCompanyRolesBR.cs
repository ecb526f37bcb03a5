namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompanyRole: the uniform members of EntityBR.</summary>
    public class secCompanyRolesBR : EntityBR<secCompanyRole, secCompanyRolesBR>
    {
        public secCompanyRolesBR() : base("secCompanyRole")
        {
        }

        public secCompanyRolesBR(bool preventSecurity) : base("secCompanyRole")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
