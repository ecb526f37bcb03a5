/*
 * Carries one load progress step: the stage, the form and master being loaded, and the total form
 * count. AppFormsetRepository fills TotalForms only in the start event and passes 0 for each
 * per-form event.
 */
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public class FormsetLoadProgressEventArgs
    {
        public FormsetLoadProgressEventArgs(FormsetLoadProgress progress, FormKey currentForm, FormMasterId masterForm, int totalForms)
        {
            TotalForms = totalForms;
            CurrentForm = currentForm;
            MasterForm = masterForm;
            Progress = progress;
        }

        public FormsetLoadProgress Progress { get; private set; }
        public FormKey CurrentForm { get; private set; }
        public FormMasterId MasterForm { get; private set; }
        public int TotalForms { get; private set; }
    }
}
