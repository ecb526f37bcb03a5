/*
 * Carries the form name and the requesting form's key to handlers of a workbook-load confirmation,
 * along with a Cancel flag that handlers may set.
 */
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms
{
	public class LoadWbConfirmEventArgs
	{
		public LoadWbConfirmEventArgs(string formName, FormKey requestingForm)
        {
            FormName = formName;
            RequestingForm = requestingForm;
            // Cancel starts false and becomes true only if a handler sets it.
            Cancel = false;
        }

        public string FormName { get; }
        public bool Cancel { get; set; }
        public FormKey RequestingForm { get; }
	}
}
