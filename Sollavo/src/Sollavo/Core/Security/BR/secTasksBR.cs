namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTask: the uniform members of EntityBR.</summary>
    public class secTasksBR : EntityBR<secTask, secTasksBR>
    {
        public secTasksBR() : base("secTask")
        {
        }

        public secTasksBR(bool preventSecurity) : base("secTask")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
