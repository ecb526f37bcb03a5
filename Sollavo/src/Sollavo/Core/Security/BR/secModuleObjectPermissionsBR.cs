namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleObjectPermission: the uniform members of EntityBR.</summary>
    public class secModuleObjectPermissionsBR : EntityBR<secModuleObjectPermission, secModuleObjectPermissionsBR>
    {
        public secModuleObjectPermissionsBR() : base("secModuleObjectPermission")
        {
        }

        public secModuleObjectPermissionsBR(bool preventSecurity) : base("secModuleObjectPermission")
        {
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>GetByKey(module, business object, permission): the entity has no CompositeKey class.</summary>
        protected override string[] CompositeKeyNames
        {
            get { return new[] { "GuidModule", "GuidBusinessObject", "GuidPermission" }; }
        }
    }
}
