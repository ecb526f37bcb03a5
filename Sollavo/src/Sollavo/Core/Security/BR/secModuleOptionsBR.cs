/*
 * Wraps secModuleOption in EntityBR, passing "secModuleOption" to the base as its entity name.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleOption: the uniform members of EntityBR.</summary>
    public class secModuleOptionsBR : EntityBR<secModuleOption, secModuleOptionsBR>
    {
        public secModuleOptionsBR() : base("secModuleOption")
        {
        }

        public secModuleOptionsBR(bool preventSecurity) : base("secModuleOption")
        {
            // Assigned once the base constructor has finished, so the argument overrides any base
            // default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
