namespace System
{
    using global::Sollavo.Core;

    /// <summary>
    /// Extensions methods for <see cref="IComparable{T}"/>.
    /// </summary>
    public static class ComparableExtensions
    {
        /// <summary>
        /// Compares two values using the valueType's <see cref="IComparable{T}.CompareTo"/> method, returning -1, 0, or 1 if the left is
        /// less than, equal to, or greater than the right value.
        /// </summary>
        /// <remarks>
        /// This method will handle nulls without throwing an exception.  It considers nulls to be equal and less than non-nulls.
        /// </remarks>
        /// <typeparam name="T">A reference type that implements IComparable.</typeparam>
        /// <param name="left">The left instance, which will be used to invoke the CompareTo method</param>
        /// <param name="right">The right instance, which will be used as an argument to the CompareTo method.</param>
        /// <returns>
        /// -1 if the left is less than to the right value.
        /// 1 if the left is greater than the right value.
        /// 0 if the left is equal to the right value.
        /// </returns>
        public static int CompareToAndHandleNull<T>(this IComparable<T>? left, T? right) where T : class
        {
            // Two nulls compare equal and a null sorts before any non-null, so null inputs never
            // reach CompareTo.
            if (left == null)
            {
                return right == null ? 0 : -1;
            }
            else
            {
                // The result of CompareTo is passed through unchanged, so it may be any negative
                // or positive number, not only -1 or 1.
                return right == null ? 1 : left.CompareTo(right);
            }
        }
    }
}
