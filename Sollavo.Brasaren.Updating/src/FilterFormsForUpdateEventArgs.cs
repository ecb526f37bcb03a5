using System;
using System.Collections.Generic;

using Sollavo.Core.Storage;

namespace Sollavo.Brasaren.Updating
{
    /// <summary>
    /// Details of forms about to be updated, allowing indvidual forms to be excluded from the processing.
    /// </summary>
    public class FilterFormsForUpdateEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Kept as passed, not copied, so Forms enumerates the caller's sequence.
        /// </summary>
        private readonly IEnumerable<IStoredItemDescriptor> _formMasterMetadataDescriptors;
        private readonly SortedSet<string> _formsUsed;
        /// <summary>
        /// Starts empty for every instance. Handlers fill it, and the list reference never changes.
        /// </summary>
        private readonly List<IStoredItemDescriptor> _filteredDescriptors = new List<IStoredItemDescriptor>();

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formMasterMetadataDescriptors">The forms that may be filtered.</param>
        /// <param name="formsUsed">Optional list of the forms used with the current tax return.</param>
        public FilterFormsForUpdateEventArgs(IEnumerable<IStoredItemDescriptor> formMasterMetadataDescriptors, SortedSet<string> formsUsed = null)
        {
            _formMasterMetadataDescriptors = formMasterMetadataDescriptors;
            // Null when the caller passes no forms list, so handlers must check FormsUsed before
            // using it.
            _formsUsed = formsUsed;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The forms we may filter.
        /// </summary>
        public IEnumerable<IStoredItemDescriptor> Forms
        { get { return _formMasterMetadataDescriptors; } }

        /// <summary>
        /// The list you need to add or remove forms from to filter them out of the processing.
        /// </summary>
        public List<IStoredItemDescriptor> Filtered
        { get { return _filteredDescriptors; } }

        /// <summary>
        /// The optional list of forms used with the current tax return.
        /// </summary>
        public SortedSet<string> FormsUsed { get { return _formsUsed; } }

        #endregion
    }
}
