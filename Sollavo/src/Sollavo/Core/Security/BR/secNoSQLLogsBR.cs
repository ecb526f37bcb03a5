namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secNoSQLLog: the uniform members of EntityBR.</summary>
    public class secNoSQLLogsBR : EntityBR<secNoSQLLog, secNoSQLLogsBR>
    {
        public secNoSQLLogsBR() : base("secNoSQLLog")
        {
        }

        public secNoSQLLogsBR(bool preventSecurity) : base("secNoSQLLog")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
