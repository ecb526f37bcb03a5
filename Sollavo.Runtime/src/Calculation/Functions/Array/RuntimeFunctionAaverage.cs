/*
 * Averages the numeric values of an array argument, over the whole array or over one column chosen
 * by the optional second argument. Call checks the argument count and turns any gotError raised
 * inside Implementation into the invalid-value result. Implementation does the extraction and the
 * summing.
 */
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(RuntimeFunctionNames.AAverage)]
  public class RuntimeFunctionAaverage : IRuntimeFunction
  {
    public Core.Values.Variant Call(IRuntimeFunctionContext context, FunctionArguments<Core.Values.Variant> arguments)
    {
      bool gotError = false;

      if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function AAVERAGE");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }

      // gotError is passed by reference, so a failure while extracting the array or resolving the
      // column makes Call discard the computed average.
      double result = Implementation(context, arguments, ref gotError);
      return gotError ? RuntimeValueProxy.RuntimeErrorInvalidValue : context.CreateValue(result);
    }

    public double Implementation(IRuntimeFunctionContext context, FunctionArguments<Core.Values.Variant> arguments, ref bool gotError)
    {
      IValueArray arg1Values = context.ExtractArrayArgument(arguments, 0, ref gotError);
      double sum = 0;
      double numItems = 0;

      if (!gotError)
      {
        if (arguments.NumArguments > 1)
        {
          // Specific column is selected
          Core.Values.Variant col = context.DeepResolveToValue(arguments.Arg1);
          int columnNumber = arg1Values.GetValidColumnIndex(col, false, ref gotError);
          foreach (var value in arg1Values.ItemsInRange(arg1Values.Range.ColumnAt(columnNumber)))
          {
            bool isError = false;
            double doubleValue = context.ResolveAndConvertToDouble(value, ref isError);
            if (!isError)
            {
              sum += doubleValue;
            }
          }
          // Cells that fail conversion add nothing to the sum but still count in the divisor: a
          // column of 2, 6, text, 4 gives 12 / 4 = 3.
          numItems = arg1Values.Range.NumRows;
        }
        else
        {
          // All values in range are considered
          foreach (var oneValue in arg1Values.Items)
          {
            bool isError = false;
            double doubleValue = context.ResolveAndConvertToDouble(oneValue, ref isError);
            if (!isError)
            {
              sum += doubleValue;
            }
          }
          // Here the divisor is every cell in the range, so a 2 by 3 range averages over 6.
          numItems = arg1Values.Range.NumCols * arg1Values.Range.NumRows;
        }
      }
      // An empty range, or an error before the loops, leaves numItems at zero and yields 0 instead
      // of a division by zero.
      return (numItems > 0) ? sum / numItems : 0;
    }
  }
}
