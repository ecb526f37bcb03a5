namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContentMenu: the uniform members of EntityBR.</summary>
    public class secContentMenusBR : EntityBR<secContentMenu, secContentMenusBR>
    {
        public secContentMenusBR() : base("secContentMenu")
        {
        }

        public secContentMenusBR(bool preventSecurity) : base("secContentMenu")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
