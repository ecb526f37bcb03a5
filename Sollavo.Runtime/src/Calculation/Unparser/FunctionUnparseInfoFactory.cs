/*
 * Maps each operator style to the unparse info that renders it. Prefix and infix symbols share one
 * class, because that class chooses its output from the argument count.
 */
namespace Sollavo.Runtime.Calculation.Unparser
{
    internal static class FunctionUnparseInfoFactory
    {
        public static IFunctionUnparseInfo CreatePreFixUnparseInfo(string symbol)
        {
            return new PreOrInFixFunctionUnparseInfo(symbol);
        }

        public static IFunctionUnparseInfo CreatePostFixUnparseInfo(string symbol)
        {
            return new PostOrInFixFunctionUnparseInfo(symbol);
        }
        public static IFunctionUnparseInfo CreateInFixUnparseInfo(string symbol)
        {
            return new PreOrInFixFunctionUnparseInfo(symbol);
        }

        public static IFunctionUnparseInfo CreateFunctionCallUnparseInfo(string symbol)
        {
            return new FunctionCallUnparseInfo(symbol);
        }

        /// <summary>
        /// A three-character symbol supplies the open, delimiter and close text, so "{;}" gives
        /// {a;b}; any other length falls back to (a,b). A null symbol throws at the Length check.
        /// </summary>
        public static IFunctionUnparseInfo CreateListUnparseInfo(string symbol)
        {
            return symbol.Length == 3
                ? new ListUnparseInfo(symbol.Substring(0, 1), symbol.Substring(1, 1), symbol.Substring(2, 1))
                : new ListUnparseInfo("(", ",", ")");
        }

        /// <summary>
        /// Uses the same three-character split as lists, defaulting to square brackets, with the
        /// indexed value written before the open character, as in a[i,j].
        /// </summary>
        public static IFunctionUnparseInfo CreateIndexerUnparseInfo(string symbol)
        {
            return symbol.Length == 3
                ? new IndexerUnparseInfo(symbol.Substring(0, 1), symbol.Substring(1, 1), symbol.Substring(2, 1))
                : new IndexerUnparseInfo("[", ",", "]");
        }

    }
}
