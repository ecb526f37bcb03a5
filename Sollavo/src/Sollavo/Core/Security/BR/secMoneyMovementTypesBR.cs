/*
 * Registers secMoneyMovementType with EntityBR under the name "secMoneyMovementType", relying
 * wholly on inherited behavior.
 */
namespace SOLLAVO.Core.Security.BR
{
    using SOLLAVO.Core.Security.BusinessObjects;

    /// <summary>Business rules of secMoneyMovementType: the uniform members of EntityBR.</summary>
    public class secMoneyMovementTypesBR : EntityBR<secMoneyMovementType, secMoneyMovementTypesBR>
    {
        public secMoneyMovementTypesBR() : base("secMoneyMovementType")
        {
        }

        public secMoneyMovementTypesBR(bool preventSecurity) : base("secMoneyMovementType")
        {
            // Executes after base construction, so the supplied flag overrides the one the base
            // set.
            this.PreventSecurity = preventSecurity;
        }
    }
}
