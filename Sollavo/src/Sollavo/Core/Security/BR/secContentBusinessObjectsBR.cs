/*
 * Ties EntityBR to secContentBusinessObject by passing "secContentBusinessObject" to the base
 * constructor; the class adds nothing beyond its constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secContentBusinessObject: the uniform members of EntityBR.</summary>
    public class secContentBusinessObjectsBR : EntityBR<secContentBusinessObject, secContentBusinessObjectsBR>
    {
        public secContentBusinessObjectsBR() : base("secContentBusinessObject")
        {
        }

        /// <summary>
        /// Makes the same base call as the parameterless constructor, then assigns the caller's
        /// flag to PreventSecurity.
        /// </summary>
        public secContentBusinessObjectsBR(bool preventSecurity) : base("secContentBusinessObject")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
