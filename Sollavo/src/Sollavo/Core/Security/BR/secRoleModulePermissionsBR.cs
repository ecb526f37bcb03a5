namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;
    using System;
    using System.Collections.Generic;
    using SOLLAVO.Core.My;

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

        /// <summary>The grants that the filter selects; @0 in the filter is the list of role keys.</summary>
        public List<secRoleModulePermission> GetByRoleForPermissions(string filter, List<Guid> guidsRole)
        {
            var contextRequest = new ContextRequest();
            contextRequest.CustomQuery.ExtraParams = new object[] { guidsRole };
            using (EFContext context = new EFContext())
            {
                return base.GetBy(context, filter, contextRequest, null);
            }
        }
    }
}
