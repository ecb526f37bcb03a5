/*
 * Business rules for secWFConnector. Both constructors pass the name "secWFConnector" to EntityBR,
 * and CompositeKeyNames is not overridden.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFConnector: the uniform members of EntityBR.</summary>
    public class secWFConnectorsBR : EntityBR<secWFConnector, secWFConnectorsBR>
    {
        public secWFConnectorsBR() : base("secWFConnector")
        {
        }

        public secWFConnectorsBR(bool preventSecurity) : base("secWFConnector")
        {
            // Assigned after the base constructor has finished, so base construction runs with
            // PreventSecurity still at its default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
