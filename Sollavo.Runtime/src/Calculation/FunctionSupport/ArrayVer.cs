/*
 * Reduces one or more ranges to one result per row (vertical) or per column (horizontal) by
 * verifying every cell of that line across all the ranges. Call reads the leading reference
 * arguments, resolves them to arrays and checks that they line up. It then reads an optional
 * zero-handling code and an optional combine flag. Implementation keeps one ArrayVerResult per
 * line index and feeds it each cell's verification. A line stops being scanned once its result
 * reports final.
 */
using System.Collections.Generic;
using System.Linq;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
  /// <summary>
  /// Verifies all values in the given ranges.  If <c>and</c> is true, then all values in a range
  /// must verify to be verified.  If <c>and</c> is false, then any value in a range must verify to
  /// be verified.
  /// </summary>
  internal static class ArrayVer
  {
    /// <summary>
    /// Arguments are consumed in order: references first, then an optional Int32, then an optional
    /// bool; anything left after that is ignored.
    /// </summary>
    public static Variant Call(IRuntimeFunctionContext context,  FunctionArguments<Variant> arguments, bool isVertical)
    {
      var arrays = new List<IValueArray>();
      while (arguments.HasArgsRemaining)
      {
        // reference to a range
        var reference = arguments.PopArg().AsObject as IReference;
        if (reference is null)
        {
          // The first non-reference argument is pushed back so the option parsing below can pop it
          // again.
          arguments.PushArg();
          break;
        }

        if (!context.ReferenceResolver.TryResolveToEnumerable(reference, out var enumerable)) 
          return RuntimeValueProxy.RuntimeErrorInvalidValue;

        // A reference may cover several ranges; ranges that do not resolve to an array are dropped
        // rather than failing the call.
        var resolvedRanges = enumerable
          .Select(x => ResolveArrayVisitor.Resolve(context, x))
          .WhereNotNull();

        arrays.AddRange(resolvedRanges);        
      }

      if (arrays.Count == 0)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      // Vertical mode combines cells across each row, so all arrays need the same row count;
      // horizontal mode needs the same column count.
      if (arrays.Count > 1)
      {
        // Check that the row or column counts match
        if (isVertical && !arrays.All(x => x.NumRows == arrays[0].NumRows))
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
        else if (!isVertical && !arrays.All(x => x.NumCols == arrays[0].NumCols))
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      var isZeroSignificant = false;
      if (arguments.HasArgsRemaining)
      {
        var result = arguments.PopArg();
        if (!result.IsInt32)
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
        // Only 0 and -1 are accepted; 0 turns on isZeroSignificant and -1 leaves it off.
        if (result.AsInt32 == 0)
          isZeroSignificant = true;
        else if (result.AsInt32 != -1)
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      bool useAndOperation = false;
      if (arguments.HasArgsRemaining)
      {
        var result = arguments.PopArg();
        if (!result.IsBool)
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
        useAndOperation = result.AsBool;
      }

      return Implementation(context, arrays, isZeroSignificant, useAndOperation, isVertical);
    }

    private static Variant Implementation(IRuntimeFunctionContext context, IEnumerable<IValueArray> arrays, bool isZeroSignificant, bool useAndOperation, bool isVertical)
    {
      // Keyed by 1-based row index (vertical) or column index (horizontal), holding that line's
      // running result.
      var dict = new Dictionary<int, ArrayVerResult>();

      int maxSecondaryValue = 0;
      var secondaryNeeds = new List<int>();

      foreach (var array in arrays)
      {
        int numRows = array.NumRows;
        int numCols = array.NumCols;

        // Secondary is the line that gets one output value; primary is the direction walked inside
        // that line.
        int secondaryCount = isVertical ? numRows : numCols;
        int primaryCount = isVertical ? numCols : numRows;

        if (secondaryCount > maxSecondaryValue)
        {
          // Example: the first array has 3 rows in vertical mode, so maxSecondaryValue goes from 0
          // to 3 and secondaryNeeds becomes [1, 2, 3].
          for (int i = maxSecondaryValue + 1; i <= secondaryCount; i++)
            secondaryNeeds.Add(i);

          maxSecondaryValue = secondaryCount;
        }

        if (!secondaryNeeds.IsEmpty())
        {
          List<int> finalCount = null;
          foreach (var secondaryNum in secondaryNeeds)
          {
            // Lines beyond this array's extent have no cells here, so they are skipped.
            if (secondaryNum > secondaryCount)
            {
              // pointless to extend the number of
              // items, just continue
              continue;
            }

            if (!dict.TryGetValue(secondaryNum, out var dictItem))
            {
              // not yet in the dictionary
              if (primaryCount == 0)
              {
                dictItem = new ArrayVerResult(useAndOperation, true);
              }
              else
              {
                dictItem = new ArrayVerResult(useAndOperation);
              }
              dict.Add(secondaryNum, dictItem);
            }

            for (int primaryNum = 1; primaryNum <= (isVertical ? array.NumCols : array.NumRows); primaryNum++)
            {
              var newPos = isVertical ?
                MatrixPos.Create(row: secondaryNum, col: primaryNum) :
                MatrixPos.Create(row: primaryNum, col: secondaryNum);

              var val = array.GetItem(newPos);
              bool isVer = ResolveValueVisitor.Resolve(context, val, false).Verify(isZeroSignificant);
              dictItem.Include(isVer);

              // Once a line's result is final, the rest of its cells are not read and the line is
              // recorded for removal.
              if (dictItem.IsFinal)
              {
                if (finalCount == null)
                  finalCount = new List<int>();

                finalCount.Add(secondaryNum);
                break;
              }
            }
          }

          if (finalCount != null)
          {
            // Removing finalized lines means later arrays do not scan those lines at all.
            secondaryNeeds = secondaryNeeds
              .Except(finalCount).ToList();
          }
        }
      }

      var results = new List<Variant>();
      foreach (var result in dict.Values)
      {
        results.Add(result.Value);
      }

      // One value per dictionary entry, laid out as a column in vertical mode and as a row
      // otherwise.
      var ret = new CalcValueArray(results, isColumn: isVertical);
      if (isVertical)
      {
        // Row associations are taken from the first array only, since all arrays share its row
        // count in vertical mode.
        var src = arrays.FirstOrDefault();
        var srcRows = src?.RowAssociations;
        ret.SetRowAssociationSource(srcRows);
      }

      return Variant.Create<IValueArray>(ret);
    }
    
  }
}
