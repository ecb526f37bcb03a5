/*
 * Supplies secModuleUserDevice with the shared EntityBR members under the entity name
 * "secModuleUserDevice".
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secModuleUserDevice: the uniform members of EntityBR.</summary>
    public class secModuleUserDevicesBR : EntityBR<secModuleUserDevice, secModuleUserDevicesBR>
    {
        public secModuleUserDevicesBR() : base("secModuleUserDevice")
        {
        }

        public secModuleUserDevicesBR(bool preventSecurity) : base("secModuleUserDevice")
        {
            // The base constructor runs first, so the caller's preventSecurity takes precedence
            // over its default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
