namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Business rules of secPermission: the uniform members of EntityBR.</summary>
    public class secPermissionsBR : EntityBR<secPermission, secPermissionsBR>
    {
        public secPermissionsBR() : base("secPermission")
        {
        }

        public secPermissionsBR(bool preventSecurity) : base("secPermission")
        {
            this.PreventSecurity = preventSecurity;
        }

        /// <summary>
        /// Makes the role's grants in one module what the keys say: the module's permission rows and
        /// object-permission rows of the role are replaced by allowed rows for the keys given.
        /// </summary>
        public void UpdatePermissionsFromRole(List<secRoleModulePermission.CompositeKey> permissions, List<secRoleModuleObjectPermission.CompositeKey> businessObjectPermissions, secRole role, Guid idModule)
        {
            using (EFContext context = new EFContext())
            {
                context.secRoleModulePermissions.RemoveRange(context.secRoleModulePermissions.Where(p => p.GuidRole == role.GuidRole && p.GuidModule == idModule));
                context.secRoleModuleObjectPermissions.RemoveRange(context.secRoleModuleObjectPermissions.Where(p => p.GuidRole == role.GuidRole && p.GuidModule == idModule));
                foreach (var key in permissions.Where(p => p.GuidModule == idModule))
                    context.secRoleModulePermissions.Add(new secRoleModulePermission() { GuidModule = key.GuidModule, GuidRole = key.GuidRole, GuidPermission = key.GuidPermission, IsAllowed = true });
                foreach (var key in businessObjectPermissions.Where(p => p.GuidModule == idModule))
                    context.secRoleModuleObjectPermissions.Add(new secRoleModuleObjectPermission() { GuidModule = key.GuidModule, GuidBusinessObject = key.GuidBusinessObject, GuidRole = key.GuidRole, GuidPermission = key.GuidPermission, IsAllowed = true });
                context.SaveChanges();
            }
        }
    }
}
