namespace Sollavo.UI.Wpf.UI.Progress
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Counts and display texts for one section of a progress operation.
    /// </summary>
    public class SectionProgress
    {
        public SectionProgress(string name)
        {
            Name = name;
            Status = OperationStatus.NotStarted;
            FailedItems = new ObservableCollection<string>();
        }

        #region from ItemProgress
        public string Name { get; set; }
        public bool ShowFailuresWhileProcessing { get; set; }
        public OperationStatus Status { get; set; }

        // AttemptedItems is the number of items that were completed or skipped (for one
        // reason or another).
        public virtual int AttemptedItems => CompletedItems + SkippedItems;
        public int CompletedItems { get; set; }
        public int SkippedItems { get; set; }
        public int TotalItems { get; set; }
        #endregion // from item progress

        public string FailureDescription { get; set; }
        public ObservableCollection<string> FailedItems { get; private set; }
        public string NotStartedDescription { get; set; }
        public string UpToDateDescription { get; set; }
        public string ProgressDescriptionWithSkips { get; set; }
        public string ProgressDescriptionWithoutSkips { get; set; }

        /// <summary>
        /// Gets a description describing the progress for this section.  The description returned depends on the 
        /// OperationStatus:
        ///     NotStarted    -> NotStartedDescription
        ///     Up to date    -> UpToDateDescription
        ///     Otherwise     -> a description composed of CompletedItems, TotalItems, SkippedItems (if != 0)
        /// </summary>
        public virtual string Description
        {
            get
            {
                if (Status == OperationStatus.NotStarted)
                {
                    return NotStartedDescription;
                }

                // A successful section with nothing to process shows the up-to-date text instead
                // of "0 of 0".
                if (Status == OperationStatus.CompletedSuccessfully && TotalItems == 0)
                {
                    return UpToDateDescription;
                }

                // Format arguments: {0} is completed, {1} is total, and {2} is skipped (with-skips
                // text only). For example, 4, 10, 1 goes into the with-skips text.
                return SkippedItems == 0 
                    ? string.Format(ProgressDescriptionWithoutSkips, CompletedItems, TotalItems)
                    : string.Format(ProgressDescriptionWithSkips, CompletedItems, TotalItems, SkippedItems);
            }
        }
    }
}
