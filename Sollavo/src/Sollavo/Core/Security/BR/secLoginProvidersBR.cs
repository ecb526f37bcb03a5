/*
 * Gives secLoginProvider entities the shared EntityBR behavior, registered with the base under the
 * name "secLoginProvider".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secLoginProvider: the uniform members of EntityBR.</summary>
    public class secLoginProvidersBR : EntityBR<secLoginProvider, secLoginProvidersBR>
    {
        public secLoginProvidersBR() : base("secLoginProvider")
        {
        }

        public secLoginProvidersBR(bool preventSecurity) : base("secLoginProvider")
        {
            // Runs after the base constructor, so this flag overrides whatever base construction
            // set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
