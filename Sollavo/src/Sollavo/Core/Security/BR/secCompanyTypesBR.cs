namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompanyType: the uniform members of EntityBR.</summary>
    public class secCompanyTypesBR : EntityBR<secCompanyType, secCompanyTypesBR>
    {
        public secCompanyTypesBR() : base("secCompanyType")
        {
        }

        public secCompanyTypesBR(bool preventSecurity) : base("secCompanyType")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
