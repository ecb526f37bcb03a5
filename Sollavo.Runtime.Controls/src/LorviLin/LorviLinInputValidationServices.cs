using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.UI;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// LorviLin Formatting rules
    /// </summary>
    public class LorviLinInputValidationServices : InputValidationServices
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validationEngine">The validation engine for which to create this instance.</param>
        public LorviLinInputValidationServices(IValidationEngine validationEngine)
            : base (validationEngine, () => new DefaultValidationConfirmation())
        {
            // Kept on this class so callers can reach the same engine given to the base.
            ValidationEngine = validationEngine;
        }

        /// <summary>
        /// Computes the change mode
        /// </summary>
        /// <param name="partialInputRule"></param>
        /// <param name="finalInputRule"></param>
        /// <param name="maxLength"></param>
        /// <param name="filterChars"></param>
        /// <param name="cell"></param>
        protected override void GetRulesForCell(ICell cell, out string partialInputRule, out string finalInputRule, out int maxLength, out string filterChars)
        {
            // Uses the base rules unchanged; kept as the place to adjust rules for each cell.
            base.GetRulesForCell(cell, out partialInputRule, out finalInputRule, out maxLength, out filterChars);
        }

        /// <summary>
        /// The IValidationEngine used by this object.
        /// </summary>
        public IValidationEngine ValidationEngine { get; private set; }
    }
}
