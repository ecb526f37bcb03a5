/*
 * Expands %NAME% placeholders in a message by asking IFormMessageFieldResolver for each name's
 * value.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IMessageFormatter))]
    public class FormMessageFormatter:IMessageFormatter
    {

        private readonly IFormMessageFieldResolver _formMessageFieldResolver;

        [ImportingConstructor]
        public FormMessageFormatter(IFormMessageFieldResolver formMessageFieldResolver)
        {
            _formMessageFieldResolver = formMessageFieldResolver;
        }
        public string GetFormattedMessage(IFormMasterDescriptor formMasterDescriptor, string message)
        {
            // Percent signs pair left to right. "Due %APPLICATION_PRODUCT_YEAR%" becomes "Due "
            // plus the year. In "50% off %FMENUNAME%" the match is "% off %", whose name is
            // unknown, so it becomes empty.
            var matches = Regex.Matches(message, "%([^%]*)%", RegexOptions.None, Constants.RegexTimeout);
            var formattedMessage = message;
            foreach (var match in matches)
            {
                var matchText = match.ToString();
                var key = matchText.Trim('%');
                var value = this._formMessageFieldResolver.GetValue(formMasterDescriptor, key);
                // Replace swaps every copy of the token, so a repeated placeholder is fully
                // handled at its first match.
                formattedMessage = formattedMessage.Replace(matchText, value);
            }

            return formattedMessage;
        }
    }
}
