using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary>
    /// <see cref="ISlice"/> implementation representing an explicit list of index numbers, implemented as an
    /// enumeration over ints, so does not support names (which it knows cannot occur).
    /// </summary>
    public class SimpleSetSlice : ISlice
    {
        /// <summary>
        /// Holds only integers, so the resolveName argument of Indices is never used.
        /// </summary>
        readonly IEnumerable<int> _indices;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleSetSlice"/> class.
        /// </summary>
        /// <param name="indices">The indices to include.</param>
        public SimpleSetSlice(IEnumerable<int> indices)
        {
            _indices = indices;
        }

        /// <summary>
        /// Type of slice (e.g., simple, range)
        /// </summary>
        /// <param name="targetLength">Length of the object that the slice will be applied to.</param>
        public SliceType SliceType(int targetLength)
        {
            return FunctionSupport.SliceType.Set;
        }
        /// <summary>
        /// SimpleSetSlice resolving to a single item is illegal.
        /// </summary>
        public int Index(int targetLength, ref bool gotError)
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// SimpleSetSlice resolving to a range is illegal.
        /// </summary>
        public int Range(int targetLength, out int count, ref bool gotError)
        {
            throw new InvalidOperationException();
        }
        /// <returns>
        /// The interpretation of this slice as a set of 1-based indices, with negative counting from the end.
        /// </returns>
        public IEnumerable<int> Indices(int targetLength, Func<string, int> resolveName, ref bool gotError)
        {
            var ret = new List<int>();

            foreach (Int32 v in _indices)
            {
                // For example, with length 4, -2 gives 3. Zero is always out of range because
                // indices are 1-based.
                int idx = (v < 0) ? targetLength + v + 1 : v;
                // Once an error is seen, it blocks every later index. The list returned holds only
                // the indices before the first bad one.
                gotError = gotError || ((idx < 1) || (idx > targetLength));
                if (!gotError)
                {
                    ret.Add(idx);
                }
            }

            return ret;
        }
        /// <summary>
        /// SimpleSetSlice resolving to a lambda is illegal.
        /// </summary>
        public Variant Lambda { get { throw new NotImplementedException(); } }
    }
}
