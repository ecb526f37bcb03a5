namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModulePermission: the uniform members of EntityBR.</summary>
    public class secModulePermissionsBR : EntityBR<secModulePermission, secModulePermissionsBR>
    {
        public secModulePermissionsBR() : base("secModulePermission")
        {
        }

        public secModulePermissionsBR(bool preventSecurity) : base("secModulePermission")
        {
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>GetByKey(module, permission): the entity has no CompositeKey class.</summary>
        protected override string[] CompositeKeyNames
        {
            get { return new[] { "GuidModule", "GuidPermission" }; }
        }
    }
}
