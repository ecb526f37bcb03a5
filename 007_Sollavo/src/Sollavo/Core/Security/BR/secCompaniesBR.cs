namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompany: the uniform members of EntityBR.</summary>
    public class secCompaniesBR : EntityBR<secCompany, secCompaniesBR>
    {
        public secCompaniesBR() : base("secCompany")
        {
        }

        public secCompaniesBR(bool preventSecurity) : base("secCompany")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
