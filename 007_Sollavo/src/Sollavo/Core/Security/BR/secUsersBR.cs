namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secUser: the uniform members of EntityBR.</summary>
    public class secUsersBR : EntityBR<secUser, secUsersBR>
    {
        public secUsersBR() : base("secUser")
        {
        }

        public secUsersBR(bool preventSecurity) : base("secUser")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
