namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFState: the uniform members of EntityBR.</summary>
    public class secWFStatesBR : EntityBR<secWFState, secWFStatesBR>
    {
        public secWFStatesBR() : base("secWFState")
        {
        }

        public secWFStatesBR(bool preventSecurity) : base("secWFState")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
