namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompanyConfiguration: the uniform members of EntityBR.</summary>
    public class secCompanyConfigurationsBR : EntityBR<secCompanyConfiguration, secCompanyConfigurationsBR>
    {
        public secCompanyConfigurationsBR() : base("secCompanyConfiguration")
        {
        }

        public secCompanyConfigurationsBR(bool preventSecurity) : base("secCompanyConfiguration")
        {
            // Runs after the base constructor, so the base constructor sees PreventSecurity before
            // this argument is applied to it.
            this.PreventSecurity = preventSecurity;
        }
    }
}
