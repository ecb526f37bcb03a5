namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTutorial: the uniform members of EntityBR.</summary>
    public class secTutorialsBR : EntityBR<secTutorial, secTutorialsBR>
    {
        public secTutorialsBR() : base("secTutorial")
        {
        }

        public secTutorialsBR(bool preventSecurity) : base("secTutorial")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
