using System.ComponentModel.Composition;


namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Provides extension methods for the IContainerContent interface.
    /// </summary>
    public static class ContainerContentExtension
    {
        /// <summary>
        /// Converts the supplied data using the given container's context, if it is set.
        /// </summary>
        /// <param name="content">The content being converted.</param>
        /// <param name="data">The data to convert.</param>
        /// <returns>An array of bytes converted by the container's context, if either are set; otherwise the original unconverted contents <paramref name="data"/>.</returns>
        public static byte[] Filter(this IContainerContent content, byte[] data)
        {
            // The context always comes from the topmost container, so nested containers share the
            // root's filter. Content with a null Parent throws here.
            IContainerContext context = content.Parent.GetRootParent().ContainerContext;
            // A root without a context passes the bytes through untouched; otherwise the context
            // decides whether filtering applies.
            return (context == null) ? data : context.Filter(data);
        }

        /// <summary>
        /// Unconverts the supplied data using the given container's context, if it is set.
        /// </summary>
        /// <param name="content">The content being unconverted.</param>
        /// <param name="data">The data to unconvert.</param>
        /// <returns>An array of bytes unconverted by the container's context, if either are set; otherwise the original unconverted contents <paramref name="data"/>.</returns>
        public static byte[] Unfilter(this IContainerContent content, byte[] data)
        {
            // The same root lookup as Filter, so data is unfiltered by the same context that
            // filtered it.
            IContainerContext context = content.Parent.GetRootParent().ContainerContext;
            // With no context the stored bytes are returned as read.
            return (context == null) ? data : context.Unfilter(data);
        }
    }
}
