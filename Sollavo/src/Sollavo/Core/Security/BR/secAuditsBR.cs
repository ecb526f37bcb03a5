namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secAudit: the uniform members of EntityBR.</summary>
    public class secAuditsBR : EntityBR<secAudit, secAuditsBR>
    {
        public secAuditsBR() : base("secAudit")
        {
        }

        public secAuditsBR(bool preventSecurity) : base("secAudit")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
