/*
 * Business rules for secNoSQLOption entities, which hand the name "secNoSQLOption" to EntityBR and
 * can set PreventSecurity.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secNoSQLOption: the uniform members of EntityBR.</summary>
    public class secNoSQLOptionsBR : EntityBR<secNoSQLOption, secNoSQLOptionsBR>
    {
        public secNoSQLOptionsBR() : base("secNoSQLOption")
        {
        }

        public secNoSQLOptionsBR(bool preventSecurity) : base("secNoSQLOption")
        {
            // This assignment runs only after the base constructor has finished.
            this.PreventSecurity = preventSecurity;
        }
    }
}
