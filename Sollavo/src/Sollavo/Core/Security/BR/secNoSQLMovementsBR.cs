/*
 * Gives secNoSQLMovement the generic EntityBR members, with "secNoSQLMovement" as its name for the
 * base.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secNoSQLMovement: the uniform members of EntityBR.</summary>
    public class secNoSQLMovementsBR : EntityBR<secNoSQLMovement, secNoSQLMovementsBR>
    {
        public secNoSQLMovementsBR() : base("secNoSQLMovement")
        {
        }

        public secNoSQLMovementsBR(bool preventSecurity) : base("secNoSQLMovement")
        {
            // Runs once base construction is done, letting the caller's flag replace any default.
            this.PreventSecurity = preventSecurity;
        }
    }
}
