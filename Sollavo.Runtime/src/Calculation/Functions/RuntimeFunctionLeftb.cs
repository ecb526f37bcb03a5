/*
 * Returns the leading characters of text from one or two arguments: the text and an optional count
 * that defaults to 1. Either argument may instead be an array. In that case the function works
 * cell by cell over a result sized to the larger of the two arrays, and a scalar argument is
 * reused for every cell. Call checks the argument count and hands off to Implementation.
 * Implementation resolves each argument as a scalar first and falls back to an array only when the
 * scalar form cannot be resolved.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(208)]
  public class RuntimeFunctionLeftb : IRuntimeFunction
  {
    #region IRuntimeFunction Members

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function LEFTB");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      // Arguments are popped in order, so arg1 is the text and arg2 the count; with a single
      // argument arg2 stays unset and is never read.
      int num = arguments.NumArguments;
      var arg1 = arguments.PopArg();
      var arg2 = num > 1 ? arguments.PopArg() : Variant.Unset;

      // Check if the first argument is a string, or an array
      string str = ValueResolver.ResolveText(context, arg1);
      // An array is resolved only when the first argument has no text form, so text takes priority
      // whenever both forms are possible.
      IValueArray arr1 = (str == null) ? ResolveArrayVisitor.Resolve(context, arg1) : null;

      // Check if the second argument is an integer or an array
      int len = (num > 1) ? (ValueResolver.ResolveInt(context, arg2) ?? -1) : 1;
      // A count of -1 stands for an integer form that could not be resolved; only for a negative
      // count is the second argument tried as an array and as text.
      IValueArray arr2 = (num <= 1 || len >= 0) ? null : ResolveArrayVisitor.Resolve(context, arg2);
      string str2 = (num <= 1 || len >= 0) ? null : ValueResolver.ResolveText(context, arg2);
      // Text that parses as an integer, such as "3", supplies the count; a failed TryParse writes
      // 0 into len, so len is reset to -1.
      if (len == -1 && arr2 == null && str2 != null && !Int32.TryParse(str2, out len))
        len = -1;

      // Fails when the first argument is neither text nor an array, or when a scalar count is
      // negative, e.g. a second argument of "x".
      if ((str == null && arr1 == null) || (len < 0 && arr2 == null))
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      // Any array argument switches to the element-wise path.
      if (arr1 != null || arr2 != null)
      {
        // Calculate the size needed for the resulting array
        int rows = Math.Max(arr1 == null ? 0 : arr1.NumRows, arr2 != null ? arr2.NumRows : 0);
        int columns = Math.Max(arr1 == null ? 0 : arr1.NumCols, arr2 != null ? arr2.NumCols : 0);

        if (rows < 0 || columns < 0)
          return RuntimeValueProxy.RuntimeErrorInvalidReference;

        // Cells start as empty strings, and the loop below writes every position.
        var res = new CalcValueArray(rows, columns, "");

        // Now we need to create the resulting values
        for (int i = 1; i <= columns; i++)
        {
          for (int j = 1; j <= rows; j++)
          {
            var mp = new MatrixPos(j, i);

            // Positions outside a smaller array become Empty: a 3-row array with a 2-row array
            // gives a 3-row result whose third row is Empty.
            if ((arr1 != null && !arr1.InBounds(mp)) || (arr2 != null && !arr2.InBounds(mp)))
              res.SetItem(mp, RuntimeValueProxy.Empty);
            else
            {
              // Get the item from the first array if needed
              if (arr1 != null)
              {
                var c = arr1.GetItem(mp);
                // A missing, error or non-text cell makes only that result cell invalid, and
                // continue moves on to the next row.
                if (c == null || c.IsError() || c.AsString == null)
                {
                  res.SetItem(mp, RuntimeValueProxy.RuntimeErrorInvalidValue);
                  continue;
                }
                else
                {
                  // Resolve the string value
                  str = ValueResolver.ResolveText(context, c);
                  // Falls back to the cell's raw string when resolving it yields nothing but the
                  // raw string is non-empty.
                  if (String.IsNullOrEmpty(str) && !String.IsNullOrEmpty(c.AsString))
                    str = c.AsString;
                }
              }
                 
              // Get the item from the second array if needed
              if (arr2 != null)
              {
                var v = arr2.GetItem(mp);
                // Each cell's count is resolved like the scalar count: integer first, then parsed
                // text, with -1 for failure.
                len = (v == null) ? -1 : (ValueResolver.ResolveInt(context, v) ?? -1);
                if (len == -1)
                {
                  // Resolve the string value
                  string tmp = ValueResolver.ResolveText(context, v); 
                  if (tmp != null && !Int32.TryParse(tmp, out len))
                    len = -1;
                }

                // A negative or unresolvable count marks only this cell invalid.
                if (len < 0)
                {
                  res.SetItem(mp, RuntimeValueProxy.RuntimeErrorInvalidValue);
                  continue;
                }
              }

              int strlen = (str == null) ? 0 : str.Length;
              // A count past the end is clipped, so "abc" with 5 gives "abc" and with 0 gives an
              // empty string.
              int retlen = Math.Min(len, strlen);
              string retstr = (str == null) ? String.Empty : str.Substring(0, retlen);
              res.SetItem(mp, RuntimeValueProxy.Proxy.CreateValue(retstr));
            }
          }
        }

        bool error = false;
        // The filled array is wrapped as one runtime value; if the conversion sets the error flag,
        // the whole result is invalid.
        var obj = RuntimeRawValueFactoryExtensions.CreateFromObject(RuntimeValueProxy.Proxy, res, ref error);
        return error ? RuntimeValueProxy.RuntimeErrorInvalidValue : obj;
      }
      else
      {
        // Scalar path: with the default count of 1, "abc" gives "a".
        len = Math.Min(len, str.Length);
        str = str.Substring(0, len);

        return RuntimeValueProxy.Proxy.CreateValue(str);
      }
    }

    #endregion
  }
}
