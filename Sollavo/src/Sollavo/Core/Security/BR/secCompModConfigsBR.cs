/*
 * Ties EntityBR to secCompModConfig through the name given to its base constructor; the class has
 * no other members.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secCompModConfig: the uniform members of EntityBR.</summary>
    public class secCompModConfigsBR : EntityBR<secCompModConfig, secCompModConfigsBR>
    {
        public secCompModConfigsBR() : base("secCompModConfig")
        {
        }

        /// <summary>
        /// Copies the caller's flag into the inherited PreventSecurity after the base constructor
        /// has run.
        /// </summary>
        public secCompModConfigsBR(bool preventSecurity) : base("secCompModConfig")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
