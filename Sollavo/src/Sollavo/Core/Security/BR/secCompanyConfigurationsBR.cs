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
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>GetByKey(company, catalog): the entity has no CompositeKey class.</summary>
        protected override string[] CompositeKeyNames
        {
            get { return new[] { "GuidCompany", "GuidReusableCatalog" }; }
        }
    }
}
