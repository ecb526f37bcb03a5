using System.Collections.Generic;

namespace System.Linq
{
    public static class EnumeratorExtensions
    {
        /// <summary>
        /// Projects every item of the underlying collection after performing enumerator.MoveNext() by calling the function pointer in the selector parameter
        /// </summary>
        /// <typeparam name="TSource">The type of the elements in the source sequence</typeparam>
        /// <typeparam name="TResult">The type of the elements in the result sequence</typeparam>
        /// <param name="enumerator">An IEnumerator containing source elements</param>
        /// <param name="selector">The predicate to use when projecting elements from the underlying enumerator</param>
        /// <returns></returns>
        public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerator<TSource> enumerator, Func<TSource, TResult> selector)
        {
            if (enumerator == null)
                throw new ArgumentNullException("enumerator");
            if (selector == null)
                throw new ArgumentNullException("selector");
            // The enumerator is consumed from its current position and is not reset, so a second
            // enumeration yields nothing. The null checks run only when enumeration starts,
            // because of the yield.
            while (enumerator.MoveNext())
                yield return selector.Invoke(enumerator.Current);
        }

        /// <summary>
        /// Converts an IEnumerator to a List by calling .MoveNext() until all items have been exhausted
        /// </summary>
        /// <typeparam name="T">The type of each item to convert into the final output</typeparam>
        /// <param name="enumerator"></param>
        /// <returns>Returns a populated result List</returns>
        public static List<T> ToList<T>(this IEnumerator<T> enumerator)
        {
            if (enumerator == null)
                throw new ArgumentNullException("enumerator");
            List<T> tList = new List<T>();
            // Items the enumerator has already passed are not included, and it is left at its end.
            while (enumerator.MoveNext())
                tList.Add(enumerator.Current);
            return tList;
        }
    }
}
