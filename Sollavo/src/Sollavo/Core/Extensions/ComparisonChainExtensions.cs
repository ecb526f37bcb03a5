namespace Sollavo.Core.Extensions
{
    /// <summary>
    /// Starts a chained comparison, e.g.
    /// x.Start.ChainCompare(y.Start, "Start").ChainCompare(x.End, y.End, "End").Result.
    /// </summary>
    public static class ComparisonChainExtensions
    {
        public static ComparisonChain ChainCompare<T>(this T left, T right, string name)
        {
            return ComparisonChain.Start(left, right, name);
        }
    }
}
