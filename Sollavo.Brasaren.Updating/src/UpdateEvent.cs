/*
 * Lists the events an update run can report, in two groups. From Started to Aborted are stages for
 * CD checks and installs, internet checks, forms and program information, and downloading and
 * processing items. From UpdateStarted on comes a second set of stage names.
 */
namespace Sollavo.Brasaren.Updating
{
    public enum UpdateEvent
    {
        /// <summary>
        /// Values are implicit, counting up from zero in declaration order, so inserting a member
        /// shifts the number of every member after it.
        /// </summary>
        Started,

        CdCheckStarted,

        CdCheckCompleted,

        CdItemsInstallStarted,

        CdItemInstalled,

        CdItemsInstallCompleted,

        InternetCheckStarted,

        InternetCheckCompleted,

        FormsInformationStarted,

        FormsInformationCompleted,

        FormsUpdateCount,

        InstructionsUpdateCount,

        ItemsDownloadedStarted,

        ItemDownloaded,

        ItemsDownloadedCompleted,

        ItemsProcessedStarted,

        ItemProcessed,

        ItemsProcessedCompleted,

        ProgramInformationStarted,

        ProgramInformationCompleted,

        ProgramItemsDownloadedStarted,

        ProgramItemsDownloadedCompleted,

        Completed,

        Aborted,

        // The stages as the Update plugin's progress view reads them
        // (MultiYearUpdateProgressViewModel); UpdateComplete is the name its progress wrapper holds
        // back.
        UpdateStarted,

        ConnectManifest,

        ConnectManifestSuccess,

        CollectingProgramInfo,

        CollectingProgramInfoSuccess,

        StartDownloadingProgramUpdate,

        CompletedDownloadingProgramUpdate,

        CollectingInfo,

        CollectingInfoSuccess,

        UpdateItemsChosen,

        DownloadItemStarted,

        DownloadItemCompleted,

        DownloadSourceCompleted,

        ProcessItemStarted,

        ProcessItemCompleted,

        ProcessingSourceCompleted,

        UpdateCompleted,

        /// <summary>
        /// An alias with UpdateCompleted's value, so comparisons treat the two as one event and a
        /// switch cannot list both as separate cases.
        /// </summary>
        UpdateComplete = UpdateCompleted,

        /// <summary>
        /// UpdateComplete takes no number of its own, so UpdateCancelled's value is
        /// UpdateCompleted's plus one.
        /// </summary>
        UpdateCancelled
    }
}
