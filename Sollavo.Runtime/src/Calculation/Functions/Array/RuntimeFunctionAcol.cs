/*
 * Implements ACOL, which selects columns from an array, by currying its arguments. The first
 * argument is stored as the array, and each later one goes to ArgNVisitor, which pushes a column
 * number onto a persistent stack. Column numbers come from integers or from names looked up on the
 * array, and the name RowID pushes a marker. GetResult reads the stack back in argument order and
 * builds a column-select view or, for RowID alone, a new array of row ids.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(RuntimeFunctionNames.Acol)]
  public class RuntimeFunctionAcol : CurryArray<IValueArray, PersistentStack<int>>, IRuntimeFunction
  {
    /// <summary>
    /// Marker pushed for the RowID name; it lies outside any real 1-based column number, so
    /// GetResult can tell it apart.
    /// </summary>
    private const int RowIdColNo = int.MaxValue;

    /// <summary>Initializes an instance of the ACOL function.</summary>
    public RuntimeFunctionAcol()
      : base(CurryArgument.Assign1Of2<IValueArray, PersistentStack<int>>, CurryResult.InvalidValue, new ArgNVisitor())
    {
    }

    public override CurryState<Tuple<IValueArray, PersistentStack<int>>> VisitSpecial(IRuntimeFunctionContext context,
      Tuple<IValueArray, PersistentStack<int>> state, VariantTypeCode specialType)
    {
      switch (specialType)
      {
        case VariantTypeCode.Empty:
        case VariantTypeCode.Unset:
          // An empty or unset argument makes the whole call yield an empty value instead of an
          // error.
          return state.StickyEmptyValue();
      }
      return base.VisitSpecial(context, state, specialType);
    }

    /// <summary>Visitor that handles the first argument, which is normally the range of values and the following
    /// argument(s), which are column numbers.</summary>
    private class ArgNVisitor : CurryingVisitorResolvedInt<Tuple<IValueArray, PersistentStack<int>>>
    {
      public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, IValueArray value)
      {
        // This is an error case
        return state.InvalidValue();
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, int columnNumber)
      {
        // Columns are selected based on column number (integer value)
        if (columnNumber < 1 || (state.Item1 != null && columnNumber > state.Item1.NumCols))
        {
          return state.InvalidValue();
        }
        return Tuple.Create(state.Item1, state.Item2.SafePush(columnNumber)).Repeat();
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, CalcValueError value)
      {
        return state.InvalidValue();
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<int>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state, string columnName)
      {
        int columnNumber;
        // Matched without regard to case, so "rowid" also selects row ids.
        if (columnName.EqualsIgnoreCase("RowID"))
        {
          columnNumber = RowIdColNo;
        }
        else
        {
          columnNumber = state.Item1.FindColumn(columnName);
        }

        // A result of 0 from FindColumn means the name was not found, because real column numbers
        // start at 1.
        if (columnNumber == 0)
        {
          return state.InvalidValue();
        }

        return Tuple.Create(state.Item1, state.Item2.SafePush(columnNumber)).Repeat();
      }

      public override Core.Values.Variant GetResult(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<int>> state)
      {
        // A null stack means no column argument was given, as in ACOL(X).
        if (state.Item2 == null)
        {
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        // The stack is read oldest first, so ACOL(X,3,1) selects columns [3, 1] in that order.
        int[] toArray = state.Item2.ToFifoArray();

        if (toArray.Count() == 1 && toArray[0] == RowIdColNo)
        {
          // Special case is ACOL(X,ROWID)
          // Creates a new array of the RowIds
          IValueArray array = state.Item1;
          var values = new System.Collections.Generic.List<Core.Values.Variant>();
          // Row indices run from 1 to NumRows, and each row adds one entry, so the result stays
          // aligned with the source rows.
          for (int idx = 1; idx <= array.NumRows; ++idx)
          {
            var rowDetail = array.RowAssociations.AssociatedRow(idx);
            var streamed = rowDetail.AssociatedArray as DataArrayBase;
            if (streamed == null)
            {
              // In memory array already in memory
              Core.Values.Variant value = array.GetRowId(idx);
              Core.Result<Guid> parseResult = value.TryAsGuid;
              // A row id is kept if it is a non-empty Guid or any other value that is not unset,
              // empty or an error. Otherwise the row gets the invalid-value error and is not
              // dropped.
              if (parseResult.IsSuccess && parseResult.Value != Guid.Empty)
              {
                values.Add(value);
              }
              else if (!value.IsUnset && !value.IsEmpty && !value.IsError())
              {
                values.Add(value);
              }
              else 
              {
                values.Add(RuntimeValueProxy.RuntimeErrorInvalidValue);                
              }
            }
            else
            {          
              // For rows backed by a DataArrayBase, the id is looked up by the row's unique id in
              // that array and stored as text.
              int rowUniqueId = rowDetail.RowUniqueId;
              Core.Values.Variant value = streamed.GetRowId(rowUniqueId);
              values.Add(Core.Values.Variant.Create(value.ToString()));
            }
          }

          IValueArray newArray = new Values.Arrays.CalcValueArray(values, true);
          return RuntimeValueProxy.Proxy.CreateValue(newArray);
        }

        int[] columns = toArray; 
        var result = new ArrayViewSelectCols(state.Item1, columns);
        if (columns.Length == 1)
        {
          var colNo = columns[0];
          context.CreateViewUpon(state.Item1, colNo);
        }
        return RuntimeValueProxy.Proxy.CreateValue(result);
      }
    }
  }
}
