/*
 * Builds an InputValidator for each cell from that cell's metadata and passes it the validation
 * engine given at construction. The partial rule, final rule, maximum length and filter characters
 * are each read from their own metadata key. Any key the cell lacks falls back to a default: the
 * DefaultPartial or DefaultFinal rule name, a length of 0 that InputValidator treats as no limit,
 * and no filter characters. A null cell gets all four defaults. Confirmations come from the
 * supplied factory, which is called anew on every request.
 */
using System;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Calculation.Validation
{
    /// <summary>
    /// Implements IInputValidationServices by creating validation rules based on virtual cell metadata.</summary>
    public class InputValidationServices : IInputValidationServices
    {
        public const string DefaultPartialName = "DefaultPartial";
        public const string DefaultFinalName = "DefaultFinal";
        private readonly IValidationEngine _validationEngine;
        private readonly Func<IValidationConfirmation> _validationConfirmationFactory;

        public InputValidationServices(IValidationEngine validationEngine,
                                       Func<IValidationConfirmation> validationConfirmationFactory)
        {
            _validationConfirmationFactory = validationConfirmationFactory;
            _validationEngine = validationEngine;
        }

        #region IInputValidationServices Members

        /// <summary>
        /// A subclass can override GetRulesForCell alone to change where the rules come from and
        /// still keep this construction of the validator.
        /// </summary>
        public virtual IInputValidator GetInputValidator( ICell cell )
        {
            string partialInputRule, finalInputRule, filterChars;
            int maxLength;
            GetRulesForCell(cell, out partialInputRule, out finalInputRule, out maxLength, out filterChars);
            return new InputValidator( partialInputRule, finalInputRule, maxLength, filterChars, _validationEngine );
        }

        public IValidationConfirmation GetValidationConfirmation()
        {
            // The factory runs on every call, so whether callers share one confirmation depends on
            // what the factory returns.
            return _validationConfirmationFactory();
        }
        #endregion

        /// <summary>
        /// Get rules for cell</summary>
        protected virtual void GetRulesForCell( ICell cell, out string partialInputRule, out string finalInputRule,
                                                out int maxLength, out string filterChars )
        {
            if (cell == null)
            {
                partialInputRule = DefaultPartialName;
                finalInputRule = DefaultFinalName;
                maxLength = 0;
                filterChars = null;
            }
            else
            {
                var md = cell.Metadata;
								var part = md.GetMetadataValue(StandardRuntimeMetadata.PartialInputValidator);
								var final = md.GetMetadataValue(StandardRuntimeMetadata.InputValidator);
								var len = md.GetMetadataValue(StandardRuntimeMetadata.MaxLength);
								var filter = md.GetMetadataValue(StandardRuntimeMetadata.FilterChars);
								partialInputRule = part != null ? part.Value.AsString : DefaultPartialName;
                finalInputRule = final != null ? final.Value.AsString : DefaultFinalName;
                maxLength = len != null ? len.Value.AsInt32 : 0;
                filterChars = filter != null ? filter.Value.AsString : null;
            }
        }
    }
}
