using System;

namespace Sollavo.Taxes
{
    /// <summary>How forms are added to a formset by the add-forms manager.</summary>
    [Flags]
    public enum AddFormsFlags
    {
        None = 0,
        /// <summary>Asks before downloading forms that are not installed.</summary>
        PromptDownload = 1,
        /// <summary>Lists the forms that could not be found installed.</summary>
        ListUninstalledForms = 2,
        /// <summary>Blocks until the download and add have finished.</summary>
        WaitForComplete = 4,
        /// <summary>Closes the progress window when the update succeeds.</summary>
        CloseOnUpdateSuccess = 8,
        /// <summary>Adds a form again even when the formset already holds it.</summary>
        AddDuplicates = 16
    }

    /// <summary>The outcome of adding forms to a formset.</summary>
    public enum AddFormsResult
    {
        Successful,
        Unsuccessful,
        Cancelled
    }
}
