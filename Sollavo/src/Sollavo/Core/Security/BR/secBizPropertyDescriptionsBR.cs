/*
 * Specialises EntityBR for secBizPropertyDescription, passing the entity name to the base
 * constructor, and adds nothing beyond the two constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secBizPropertyDescription: the uniform members of EntityBR.</summary>
    public class secBizPropertyDescriptionsBR : EntityBR<secBizPropertyDescription, secBizPropertyDescriptionsBR>
    {
        public secBizPropertyDescriptionsBR() : base("secBizPropertyDescription")
        {
        }

        /// <summary>
        /// Same base call as the parameterless constructor, followed by copying the caller's flag
        /// into the base's PreventSecurity.
        /// </summary>
        public secBizPropertyDescriptionsBR(bool preventSecurity) : base("secBizPropertyDescription")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
