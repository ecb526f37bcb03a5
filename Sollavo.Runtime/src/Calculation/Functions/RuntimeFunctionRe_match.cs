/*
 * Matches a regular expression against one text, or against each item of an array, and reports the
 * outcome in a shape chosen by an optional third argument. Implementation resolves the pattern,
 * the search input and the format in that order. It builds the Regex once, then calls
 * GetMatchResult for each input. GetMatchResult picks the result shape, and SetArrayValue fills
 * one column of the detail table used for negative formats. Bad patterns, timeouts and
 * out-of-range formats all become the invalid-value error.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(394)]
    public class RuntimeFunctionRe_match : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) { if (arguments.NumArguments < 2 || arguments.NumArguments > 3) { context.RecordErrorEvent("wrong number of arguments to function RE_MATCH"); return RuntimeValueProxy.RuntimeErrorInvalidValue; } return Implementation(context, arguments); }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            Variant regexText = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);
            if (!regexText.IsString) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }

            Variant variant = arguments.PopArg();
            // A value that resolves to an array is matched item by item; any other value is read
            // as a single string.
            IValueArray searchTextArray = ResolveArrayVisitor.Resolve(context, variant);
            string searchText = null;
            if (searchTextArray == null) { searchText = ResolveValueVisitor.Resolve(context, variant, false).AsString; }

            int? returnFormat = null;
            if (arguments.HasArgsRemaining)
            {
                Variant returnFormatVariant = ResolveValueVisitor.Resolve(context, arguments.PopArg(), false);
                if (!returnFormatVariant.IsInt32) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
                returnFormat = returnFormatVariant.AsInt32;
                // Negative formats produce a table for each match, and they are accepted only for
                // a single search text.
                if (returnFormat < 0 && searchTextArray != null) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            }

            Regex regex;
            try { regex = new Regex(regexText.AsString, RegexOptions.None, Constants.RegexTimeout); }
            catch (ArgumentException) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            if (searchTextArray == null) { return GetMatchResult(regex, searchText, returnFormat); }
            // The result keeps the input's shape and row associations, and each cell holds that
            // item's match result.
            CalcValueArray result = new CalcValueArray(searchTextArray.NumRows, searchTextArray.NumCols, string.Empty);
            result.SetRowAssociationSource(searchTextArray.RowAssociations);
            foreach (IItemWithMatrixPos<Variant> itemWithMatrixPos in searchTextArray.ItemsWithPosition()) { result.SetItem(itemWithMatrixPos.Position, GetMatchResult(regex, itemWithMatrixPos.Item.AsString, returnFormat)); }
            return RuntimeValueProxy.Create(result);
        }

        private static Variant GetMatchResult(Regex regex, string input, int? returnFormat)
        {
            Match match;
            try { match = regex.Match(input); }
            catch (RegexMatchTimeoutException) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            // With no format the result is only whether a match was found, as TRUE or FALSE.
            if (returnFormat == null) {  return match.Success; }
            switch (returnFormat.Value)
            {
                case 0: { return match.Value; }
            }

            GroupCollection groups = match.Groups;
            if (returnFormat >= 1)
            {
                // Groups.Count includes group 0, the whole match. With the pattern "(a)(b)" the
                // count is 3, so formats 1 and 2 work and format 3 is an error.
                if (returnFormat >= groups.Count) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
                return groups[returnFormat.Value].Value;
            }

            if (returnFormat < -4) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            // Formats -1 to -4 give that many detail rows; for example, -3 gives the text, success
            // and start-index rows.
            int numRows = Math.Abs(returnFormat.Value);

            int[] groupNumbers = regex.GetGroupNumbers();
            int length = groupNumbers.Length;
            // There is one column per group number of the pattern, with group 0 first. So "(a)(b)"
            // with format -2 gives a table of 2 rows by 3 columns whose cells default to empty
            // text.
            CalcValueArray calcValueArray = new CalcValueArray(numRows, length, string.Empty);
            int currentCol = 1;
            for (int i = 0; i < length; i++)
            {
                Group group = null;
                if (i <= groups.Count) { group = groups[i]; }
                SetArrayValue(calcValueArray, currentCol++, returnFormat.Value, group);
            }

            return RuntimeValueProxy.Create(calcValueArray);
        }

        private static void SetArrayValue(CalcValueArray arr, int col, int format, Group group)
        {
            // Rows are filled in turn: row 1 holds the group text, row 2 the success flag, row 3
            // the start index and row 4 the length. The early returns stop once the format's row
            // count is reached.
            Variant text = group == null ? Variant.Empty : group.Value;
            arr.SetItem(MatrixPos.Create(1, col), text);
            if (format > -2) { return; }
            bool isMatch = group != null && group.Success;
            arr.SetItem(MatrixPos.Create(2, col), isMatch);
            if (format > -3) { return; }
            // An unmatched group reports -1 for both its index and its length.
            int index = isMatch ? group.Index : -1;
            arr.SetItem(MatrixPos.Create(3, col), index);
            if (format != -4) { return; }
            int length = isMatch ? group.Length : -1;
            arr.SetItem(MatrixPos.Create(4, col), length);
        }

    }
}
