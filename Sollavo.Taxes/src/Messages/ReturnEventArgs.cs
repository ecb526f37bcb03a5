using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.UI.Wpf.UI.Progress;

namespace Sollavo.Taxes.Messages
{
    // The payloads of the return-life events in FormsetEvents.cs that carry no formset. Members
    // are those their publishers and subscribers use.

    public class OpenReturnEventArgs : EventArgs
    {
    }

    public class ReturnNotOpenedEventArgs : EventArgs
    {
    }

    public class FormsetClosedEventArgs : EventArgs
    {
    }

    public class SaveReturnEventArgs : EventArgs
    {
    }

    public class ReturnSavingEventArgs : EventArgs
    {
    }

    public class SaveReturnProgressEventArgs : EventArgs
    {
    }

    public class ReturnViewCreatedEventArgs : EventArgs
    {
    }

    public class FormRemovingEventArgs : EventArgs
    {
    }

    public class SetVisibleReturnEventArgs : EventArgs
    {
    }

    public class UpdateFormInstructionsEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Asks for the listed form masters to be downloaded and installed; the completion event
    /// carries the same arguments with the outcome in Result.
    /// </summary>
    public class UpdateFormsEventArgs : EventArgs
    {
        public List<FormMasterId> Forms { get; set; }

        public bool CloseIfSuccessful { get; set; }

        public bool WaitForComplete { get; set; }

        public OperationStatus Result { get; set; }
    }

    /// <summary>Makes the form with the given key the active form.</summary>
    public class SetActiveFormEventArgs : EventArgs
    {
        public SetActiveFormEventArgs(FormKey formKey)
        {
            FormKey = formKey;
        }

        public FormKey FormKey { get; private set; }
    }
}
