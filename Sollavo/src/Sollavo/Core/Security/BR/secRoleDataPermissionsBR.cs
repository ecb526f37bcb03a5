namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secRoleDataPermission: the uniform members of EntityBR.</summary>
    public class secRoleDataPermissionsBR : EntityBR<secRoleDataPermission, secRoleDataPermissionsBR>
    {
        public secRoleDataPermissionsBR() : base("secRoleDataPermission")
        {
        }

        public secRoleDataPermissionsBR(bool preventSecurity) : base("secRoleDataPermission")
        {
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>GetByKey(role, permission, data column): the entity has no CompositeKey class.</summary>
        protected override string[] CompositeKeyNames
        {
            get { return new[] { "GuidRole", "GuidPermission", "GuidDataColumn" }; }
        }
    }
}
