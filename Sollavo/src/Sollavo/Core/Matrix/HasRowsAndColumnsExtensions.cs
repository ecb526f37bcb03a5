using System;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Handy extension methods for classes that implement the IHasRowsAndColumns interface
    /// </summary>
    public static class HasRowsAndColumnsExtensions
    {
        /// <summary>
        /// Returns whether the given object has a single row or a single column
        /// </summary>
        /// <param name="obj">The item to investigate</param>
        /// <returns>True if the object has a single row or single column, otherwise false.</returns>
        public static bool Is1D(this IHasRowsAndColumns obj)
        {
            // && binds tighter than ||. A 1x1 object counts as 1D, while any shape with a zero
            // dimension does not.
            return obj.NumCols == 1 && obj.NumRows >= 1 || obj.NumRows == 1 && obj.NumCols >= 1;
        }

        public static int GetMaxDimension(this IHasRowsAndColumns obj)
        {
            // e.g. a 1x5 object gives 5.
            return Math.Max(obj.NumRows, obj.NumCols);
        }

        /// <summary>
        /// Gets the number of elements that would be needed to store this object
        /// if it was a 1D array.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static int Get1DSize(this IHasRowsAndColumns obj)
        {
            // Only 1D shapes have a length; a 3x2 or 0x0 object throws instead.
            if(Is1D(obj))
                return GetMaxDimension(obj);

            throw new InvalidOperationException("Get1DSize failed because object is not 1D ({0} x {1})".FormatWith(obj.NumRows, obj.NumCols));
        }
        
        /// <summary>
        /// Returns whether this object has the same shape as another object
        /// </summary>
        /// <param name="obj">This object</param>
        /// <param name="other">The other object</param>
        /// <returns></returns>
        public static bool IsSameSize(this IHasRowsAndColumns obj, IHasRowsAndColumns other)
        {
            return obj.NumRows == other.NumRows && obj.NumCols == other.NumCols;
        }
    }
}
