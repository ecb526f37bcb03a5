/*
 * Business rules for secWFActivity. Both constructors pass the name "secWFActivity" to EntityBR,
 * and CompositeKeyNames is not overridden.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secWFActivity: the uniform members of EntityBR.</summary>
    public class secWFActivitiesBR : EntityBR<secWFActivity, secWFActivitiesBR>
    {
        public secWFActivitiesBR() : base("secWFActivity")
        {
        }

        public secWFActivitiesBR(bool preventSecurity) : base("secWFActivity")
        {
            // Assigned after the base constructor has finished, so base construction runs with
            // PreventSecurity still at its default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
