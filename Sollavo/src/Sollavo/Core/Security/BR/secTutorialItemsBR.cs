/*
 * Binds secTutorialItem records to EntityBR, handing "secTutorialItem" to the base constructor.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secTutorialItem: the uniform members of EntityBR.</summary>
    public class secTutorialItemsBR : EntityBR<secTutorialItem, secTutorialItemsBR>
    {
        public secTutorialItemsBR() : base("secTutorialItem")
        {
        }

        public secTutorialItemsBR(bool preventSecurity) : base("secTutorialItem")
        {
            // Follows the base call, letting the argument replace any PreventSecurity default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
