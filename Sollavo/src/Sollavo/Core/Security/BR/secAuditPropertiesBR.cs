/*
 * Binds EntityBR to secAuditProperty by passing that name to the base constructor; the class adds
 * no members of its own.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secAuditProperty: the uniform members of EntityBR.</summary>
    public class secAuditPropertiesBR : EntityBR<secAuditProperty, secAuditPropertiesBR>
    {
        public secAuditPropertiesBR() : base("secAuditProperty")
        {
        }

        /// <summary>
        /// Sets the base's PreventSecurity from the caller; the parameterless constructor leaves it
        /// at the base's default.
        /// </summary>
        public secAuditPropertiesBR(bool preventSecurity) : base("secAuditProperty")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
