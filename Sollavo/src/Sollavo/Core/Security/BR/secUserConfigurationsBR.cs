namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secUserConfiguration: the uniform members of EntityBR.</summary>
    public class secUserConfigurationsBR : EntityBR<secUserConfiguration, secUserConfigurationsBR>
    {
        public secUserConfigurationsBR() : base("secUserConfiguration")
        {
        }

        public secUserConfigurationsBR(bool preventSecurity) : base("secUserConfiguration")
        {
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>GetByKey(user, catalog): the entity has no CompositeKey class.</summary>
        protected override string[] CompositeKeyNames
        {
            get { return new[] { "GuidUser", "GuidReusableCatalog" }; }
        }
    }
}
