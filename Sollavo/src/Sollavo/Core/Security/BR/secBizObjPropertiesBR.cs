/*
 * Binds EntityBR to secBizObjProperty by handing "secBizObjProperty" to the base constructor; the
 * class adds no other members.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secBizObjProperty: the uniform members of EntityBR.</summary>
    public class secBizObjPropertiesBR : EntityBR<secBizObjProperty, secBizObjPropertiesBR>
    {
        public secBizObjPropertiesBR() : base("secBizObjProperty")
        {
        }

        /// <summary>
        /// Only this constructor sets PreventSecurity, copying the caller's flag onto the base
        /// property.
        /// </summary>
        public secBizObjPropertiesBR(bool preventSecurity) : base("secBizObjProperty")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
