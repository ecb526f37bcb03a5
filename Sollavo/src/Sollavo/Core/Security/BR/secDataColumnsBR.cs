/*
 * Binds secDataColumn to the generic EntityBR base under the entity key "secDataColumn". Both
 * constructors pass the same key.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secDataColumn: the uniform members of EntityBR.</summary>
    public class secDataColumnsBR : EntityBR<secDataColumn, secDataColumnsBR>
    {
        public secDataColumnsBR() : base("secDataColumn")
        {
        }

        /// <summary>
        /// Same key as the parameterless constructor; only the PreventSecurity flag differs.
        /// </summary>
        public secDataColumnsBR(bool preventSecurity) : base("secDataColumn")
        {
            this.PreventSecurity = preventSecurity;
        }
    }
}
