/*
 * Gives secModComOption the inherited EntityBR members, named "secModComOption" for the base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModComOption: the uniform members of EntityBR.</summary>
    public class secModComOptionsBR : EntityBR<secModComOption, secModComOptionsBR>
    {
        public secModComOptionsBR() : base("secModComOption")
        {
        }

        public secModComOptionsBR(bool preventSecurity) : base("secModComOption")
        {
            // Executed after base construction, so the caller's flag is not overwritten by it.
            this.PreventSecurity = preventSecurity;
        }
    }
}
