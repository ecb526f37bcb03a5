namespace System.Collections.Generic
{
    /// <summary>
    /// Comparer interface taking two different, but comparable values
    /// </summary>
    /// <typeparam name="T1">The first type to compare</typeparam>
    /// <typeparam name="T2">The second type to compare</typeparam>
    public interface IComparer<in T1, in T2>
    {
        /// <summary>
        /// Compares two values
        /// </summary>
        /// <returns>
        /// A signed value, > 0 if Value1 > Value2, = 0 if the two are equal, and &lt;0 if Value1 &lt; Value2.  Note that
        /// it is up to the implementor to determine what a signed value means, so typically the response, unless otherwise
        /// documented, should be assumed to be of that format.
        /// </returns>
        int Compare(T1 value1, T2 value2);
    }
}
