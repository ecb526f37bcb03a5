namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secRoleModulePermission: the uniform members of EntityBR.</summary>
    public class secRoleModulePermissionsBR : EntityBR<secRoleModulePermission, secRoleModulePermissionsBR>
    {
        public secRoleModulePermissionsBR() : base("secRoleModulePermission")
        {
        }

        public secRoleModulePermissionsBR(bool preventSecurity) : base("secRoleModulePermission")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
