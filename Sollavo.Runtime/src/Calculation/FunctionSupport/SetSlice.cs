using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary> ISlice implementation representing an explicit list of index numbers. </summary>
    public class SetSlice : ISlice
    {
        /// <summary>
        /// The sequence is enumerated every time Indices is called. It may mix strings (names) with
        /// numbers.
        /// </summary>
        readonly IEnumerable<Variant> _indices;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetSlice"/> class.
        /// </summary>
        /// <param name="indices">The indices of the set of values to be extracted.</param>
        public SetSlice(IEnumerable<Variant> indices)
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
        /// SetSlice resolving to a single item is illegal.
        /// </summary>
        public int Index(int targetLength, ref bool gotError)
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// SetSlice resolving to a range is illegal.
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
            foreach (var v in _indices)
            {
                if (v.IsString) // Naming the exact index
                {
                    int nameIdx = resolveName(v.ActualValue<string>());
                    // Once gotError is set it stays set, and every later index is skipped. The
                    // partial list is still returned, so callers have to check gotError.
                    gotError = gotError || ((nameIdx < 1) || (nameIdx > targetLength));
                    if (!gotError)
                    {
                        ret.Add(nameIdx);
                    }
                }
                else
                {
                    int idx = RuntimeValueProxy.Proxy.ConvertToInt32(v, ref gotError);
                    // Negative indices count from the end: with length 5, -1 gives 5 and -5 gives
                    // 1. 0, and anything below -length, is out of range.
                    idx = (idx < 0) ? targetLength + idx + 1 : idx;
                    gotError = gotError || ((idx < 1) || (idx > targetLength));
                    if (!gotError)
                    {
                        ret.Add(idx);
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// SetSlice resolving to a lambda is illegal.
        /// </summary>
        public Variant Lambda { get { throw new NotImplementedException(); } }
    }
}
