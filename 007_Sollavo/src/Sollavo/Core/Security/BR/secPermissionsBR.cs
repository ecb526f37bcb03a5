namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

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
    }
}
