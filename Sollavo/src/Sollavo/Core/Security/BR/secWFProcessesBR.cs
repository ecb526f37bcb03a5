namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFProcess: the uniform members of EntityBR.</summary>
    public class secWFProcessesBR : EntityBR<secWFProcess, secWFProcessesBR>
    {
        public secWFProcessesBR() : base("secWFProcess")
        {
        }

        public secWFProcessesBR(bool preventSecurity) : base("secWFProcess")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
