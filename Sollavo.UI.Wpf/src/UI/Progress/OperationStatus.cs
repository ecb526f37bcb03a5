namespace Sollavo.UI.Wpf.UI.Progress
{
    /// <summary>
    /// This enumeration defines the various operation statuses.
    /// </summary>
    public enum OperationStatus
    {
        /// <summary>
        /// The operation has not been started.
        /// </summary>
        NotStarted = 0,

        /// <summary>
        /// The operation is in progress.
        /// </summary>
        InProgress = 1,

        /// <summary>
        /// The operation has successfully completed.
        /// </summary>
        CompletedSuccessfully = 2,

        /// <summary>
        /// The operation has completed, and errors occurred.
        /// </summary>
        CompletedWithErrors = 3,

        /// <summary>
        /// The operation was canceled by user action.
        /// </summary>
        CanceledByUser = 4,

        /// <summary>
        /// The operation was not needed and was not run.
        /// </summary>
        Skipped = 5
    }
}
