/*
 * Ties EntityBR to secBusinessObject through the name passed to its base constructor; the class
 * defines only constructors.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secBusinessObject: the uniform members of EntityBR.</summary>
    public class secBusinessObjectsBR : EntityBR<secBusinessObject, secBusinessObjectsBR>
    {
        public secBusinessObjectsBR() : base("secBusinessObject")
        {
        }

        /// <summary>
        /// Assigns PreventSecurity after the base constructor has run, using the value the caller
        /// supplies.
        /// </summary>
        public secBusinessObjectsBR(bool preventSecurity) : base("secBusinessObject")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
