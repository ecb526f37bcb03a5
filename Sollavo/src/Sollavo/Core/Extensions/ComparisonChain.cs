using System.Collections.Generic;

namespace Sollavo.Core.Extensions
{
    /// <summary>
    /// The state of a chained comparison: Result is the result of the first step that found a
    /// difference (0 while all steps so far were equal), and Difference names that step. Later
    /// steps are not evaluated once a difference is found.
    /// </summary>
    public struct ComparisonChain
    {
        private ComparisonChain(int result, string difference)
        {
            Result = result;
            Difference = difference;
        }

        public int Result { get; private set; }

        public string Difference { get; private set; }

        public ComparisonChain ChainCompare<T>(T left, T right, string name)
        {
            return Result != 0 ? this : Start(left, right, name);
        }

        internal static ComparisonChain Start<T>(T left, T right, string name)
        {
            var result = Comparer<T>.Default.Compare(left, right);
            return new ComparisonChain(result, result == 0 ? null : name);
        }
    }
}
