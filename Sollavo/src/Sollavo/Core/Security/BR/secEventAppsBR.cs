namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secEventApp: the uniform members of EntityBR.</summary>
    public class secEventAppsBR : EntityBR<secEventApp, secEventAppsBR>
    {
        public secEventAppsBR() : base("secEventApp")
        {
        }

        public secEventAppsBR(bool preventSecurity) : base("secEventApp")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
