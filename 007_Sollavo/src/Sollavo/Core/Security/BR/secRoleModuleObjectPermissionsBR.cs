namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secRoleModuleObjectPermission: the uniform members of EntityBR.</summary>
    public class secRoleModuleObjectPermissionsBR : EntityBR<secRoleModuleObjectPermission, secRoleModuleObjectPermissionsBR>
    {
        public secRoleModuleObjectPermissionsBR() : base("secRoleModuleObjectPermission")
        {
        }

        public secRoleModuleObjectPermissionsBR(bool preventSecurity) : base("secRoleModuleObjectPermission")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
