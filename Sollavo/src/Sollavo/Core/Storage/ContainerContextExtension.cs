namespace Sollavo.Core.Storage
{
    using System;
    using System.ComponentModel.Composition;
    using System.Text;


    /// <summary>
    /// Provides extension methods for the IContainerContext interface.
    /// </summary>
    public static class ContainerContextExtension
    {
        /// <summary>
        /// Converts the supplied data using the given container's context, if it is set.
        /// </summary>
        /// <param name="containerContext">The data context used to convert the data.</param>
        /// <param name="data">The data to convert.</param>
        /// <returns>An array of bytes converted by the container's context, if either are set; otherwise the original unconverted contents <paramref name="data"/>.</returns>
        public static byte[] Filter(this IContainerContext containerContext, byte[] data)
        {
            // The converter runs only when a filter exists and ApplyDataFilter is set; otherwise
            // the same array is returned, not a copy.
            return containerContext.IsApplyDataFilter() ? containerContext.DataFilter.Convert(data) : data;
        }

        /// <summary>
        /// Unconverts the supplied data using the given container's context, if it is set.
        /// </summary>
        /// <param name="containerContext">The data context used to convert the data.</param>
        /// <param name="data">The data to unconvert.</param>
        /// <returns>An array of bytes unconverted by the container's context, if either are set; otherwise the original unconverted contents <paramref name="data"/>.</returns>
        public static byte[] Unfilter(this IContainerContext containerContext, byte[] data)
        {
            // The same test as Filter, so data stored plain when the flag is off is read plain.
            return containerContext.IsApplyDataFilter() ? containerContext.DataFilter.Unconvert(data) : data;
        }

        /// <summary>
        /// Informs the consumer that the caller should apply the data filter when working with the given container context.
        /// </summary>
        /// <param name="containerContext">A container context.</param>
        /// <returns>TRUE if the caller should apply the container context's data filter to in-memory data;otherwise FALSE.</returns>
        public static bool IsApplyDataFilter(this IContainerContext containerContext)
        {
            // Null-safe by design: a null context, a null filter or a false flag all give false,
            // so callers may pass the root's context without checking it first.
            return containerContext != null && containerContext.DataFilter != null && containerContext.ApplyDataFilter;
        }
    }
}
