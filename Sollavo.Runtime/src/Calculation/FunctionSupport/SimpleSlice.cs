using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// Class representing a 1d simple coordinate slice reference; can resolve to
    /// one single value, a range of values, a set of values.
    /// </summary>
    public class SimpleSlice : ISlice
    {
        /// <summary>
        /// Constructs a new simple slice straight away on a single index value.
        /// </summary>
        public SimpleSlice(int index)
        {
            _index = index;
        }
        
        /// <summary>
        /// Type of slice (e.g., simple, range)
        /// </summary>
        /// <param name="targetLength">Length of the object that the slice will be applied to.</param>
        public SliceType SliceType(int targetLength)
        {
            return FunctionSupport.SliceType.Simple;
        }
        /// <returns>The 1-based index.</returns>
        public int Index(int targetLength, ref bool gotError)
        {
            // With length 10, 3 stays 3 and -3 becomes 8. The index is returned even when it is
            // out of range, so callers must check gotError.
            int ret = (_index < 0) ? targetLength + _index + 1 : _index;
            gotError = gotError || (ret < 1) || (ret > targetLength);
            return ret;
        }
        /// <param name="targetLength">Length of the object that the slice will be applied to.</param>
        /// <param name="count">Number of elements that will be returned by the slice.</param>
        /// <param name="gotError">Whether the resolution failed.</param>
        /// <returns>The starting 1-based index.</returns>
        public int Range(int targetLength, out int count, ref bool gotError)
        {
            // A single index is treated as a range of length one, starting at that index.
            count = 1;
            return Index(targetLength, ref gotError);
        }
        /// <returns>
        /// The interpretation of this slice as a set of 1-based indices, with negative counting from the end.
        /// </returns>
        public IEnumerable<int> Indices(int targetLength, Func<string, int> resolveName, ref bool gotError)
        {
            int idx = Index(targetLength, ref gotError);
            if (!gotError)
            {
                return new[] { idx };
            }
            // On an error the result is empty, including when gotError was already set before this
            // call.
            return Enumerable.Empty<int>();
        }
        readonly int _index;
        /// <summary>
        /// SimpleSlice resolving to a lambda is illegal.
        /// </summary>
        public Variant Lambda { get { throw new NotImplementedException(); } }
    }
}
