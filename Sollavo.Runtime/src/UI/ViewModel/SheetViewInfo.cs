using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using System;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// Implements <see cref="ISheetViewInfo"/>.
    /// </summary>
    internal class SheetViewInfo : ISheetViewInfo, IIdentifiable<Guid>
    {
        /// <summary>
        /// Holds only the presentation reference, so DisplayName reads the presentation's Name on
        /// every access.
        /// </summary>
        private readonly ISheetPresentation _presentation;
        private readonly int _sortOrder;
        private readonly Guid _id;
        /// <summary>
        /// Not readonly, because a form view model may replace the flags after construction through
        /// Flags.
        /// </summary>
        private SheetViewInfoFlags _flags;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetViewInfo"/> class, using the specified sheet presentation.
        /// </summary>
        /// <param name="id">The guaranteed stable identifier for this view info.</param>
        /// <param name="presentation">Provides localized values for <see cref="ISheetPresentation.Name"/> and <see cref="ISheetPresentation.Description"/> not defined in the <see cref="ISheetViewInfo"/>.</param>
        /// <param name="initialFlags">The initial set of flags to report for this view info until such time as a <see cref="FormViewModel"/> modifies them via setting <see cref="Flags"/>.</param>
        /// <param name="sortOrder">Sort order value for this sheet among the other sheets in the same group (<see cref="ISheetViewInfo.Group"/>).</param>
        public SheetViewInfo(Guid id, ISheetPresentation presentation, SheetViewInfoFlags initialFlags, int sortOrder)
        {
            _id = id;
            _presentation = presentation;
            _sortOrder = sortOrder;
            _flags = initialFlags;
        }

        /// <summary>
        /// Returns the ID that uniquely identifies this view info.
        /// </summary>
        public Guid Id => _id;

        /// <summary>
        /// Gets the localized display name for a sheet view that can be shown on a tab in the user interface.
        /// </summary>
        public string DisplayName => _presentation.Name;

        /// <summary>
        /// Gets or sets the flags for this <see cref="ISheetViewInfo"/>.
        /// </summary>
        public SheetViewInfoFlags Flags
        {
            // No change notification is raised here, so a caller that replaces the flags must
            // refresh any bound display itself.
            get => _flags;
            set => _flags = value;
        }

        /// <summary>
        /// Returns a value indicating whether this view info has a given <see cref="SheetViewInfoFlags"/> flag value.
        /// </summary>
        /// <param name="flag">Flag to test.</param>
        /// <returns>True if this info has the flag; False otherwise.</returns>
        public bool HasFlag(SheetViewInfoFlags flag) 
        {
            // True if any bit of a combined flag argument is set, not all of them. Passing None
            // always returns false.
            return (Flags & flag) != SheetViewInfoFlags.None;
        }

        /// <summary>
        /// The group in which the sheet is placed.
        /// </summary>
        public string Group => "Default";

        /// <summary>
        /// Sort order value for this sheet among the other sheets in the same <see cref="Group"/>.
        /// </summary>
        public int SortOrder => _sortOrder;

        /// <summary>
        /// Exposes the same presentation object passed to the constructor, not a copy.
        /// </summary>
        public ISheetPresentation SheetPresentation => _presentation;
    }
}
