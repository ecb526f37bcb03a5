namespace Sollavo.UI.Wpf.UI.FilterStack
{
    using System;

    /// <summary>
    /// This defines a flag used to indicate the source of changes in a Filter.
    /// </summary>
    [Flags]
    public enum FilterChangeSource
    {
        /// <summary>
        /// No source of change.
        /// </summary>
        None = 0,

        /// <summary>
        /// This source of the change should not be specified.
        /// </summary>
        NotSpecified = 1,

        /// <summary>
        /// The change source was from an IsActive change.
        /// </summary>
        IsActiveChanged = 1 << 1,

        /// <summary>
        /// The change source was from a change in the any filters that may affect the visible items in a filter.
        /// </summary>
        AffectsVisibleFilters = 1 << 2,

        /// <summary>
        /// The change source was from the filters of a section being added, removed or rebuilt.
        /// </summary>
        Filter = 1 << 3,

        /// <summary>
        /// The change source was from a section whose filters went stale and are built again.
        /// </summary>
        Load = 1 << 4
    }
}
