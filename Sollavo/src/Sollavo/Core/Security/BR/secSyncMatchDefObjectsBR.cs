/*
 * Applies the generic EntityBR rules to secSyncMatchDefObject, naming it "secSyncMatchDefObject"
 * for the base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secSyncMatchDefObject: the uniform members of EntityBR.</summary>
    public class secSyncMatchDefObjectsBR : EntityBR<secSyncMatchDefObject, secSyncMatchDefObjectsBR>
    {
        public secSyncMatchDefObjectsBR() : base("secSyncMatchDefObject")
        {
        }

        public secSyncMatchDefObjectsBR(bool preventSecurity) : base("secSyncMatchDefObject")
        {
            // Runs after the base constructor, so the caller's choice overrides any default
            // PreventSecurity.
            this.PreventSecurity = preventSecurity;
        }
    }
}
