/*
 * Implements ACOLNAME, which gives an array new column names. The first argument is stored as the
 * array, and each later argument is pushed as a name onto a persistent stack. Booleans become "1"
 * or "0", an array in a name position is rejected, and errors are reported as the invalid-value
 * error. GetResult wraps the array in a renaming view that takes the names in argument order.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(RuntimeFunctionNames.Acolname)]
  public class RuntimeFunctionAcolname : CurryArray<IValueArray, PersistentStack<string>>, IRuntimeFunction
  {
    /// <summary>Initializes an instance of the ACOLNAME function.</summary>
    public RuntimeFunctionAcolname(bool allowNoColNames = false)
      : base(CurryArgument.Assign1Of2<IValueArray, PersistentStack<string>>, CurryResult.InvalidValue, new ArgNVisitor(allowNoColNames))
    {
    }
    
    public override CurryState<Tuple<IValueArray, PersistentStack<string>>> VisitSpecial(IRuntimeFunctionContext context,
      Tuple<IValueArray, PersistentStack<string>> state, VariantTypeCode specialType)
    {
      switch (specialType)
      {
        case VariantTypeCode.Empty:
        case VariantTypeCode.Unset:
          // An empty or unset argument makes the whole call yield an empty value.
          return state.StickyEmptyValue();
      }
      return base.VisitSpecial(context, state, specialType);
    }
    
    /// <summary>Visitor that handles the first argument, which is normally the range of values and the following
    /// argument(s), which are column names.</summary>
    private class ArgNVisitor : CurryingVisitorResolvedValue<Tuple<IValueArray, PersistentStack<string>>>
    {
      private readonly bool _allowNoColNames;

      public ArgNVisitor(bool allowNoColNames)
      {
        _allowNoColNames = allowNoColNames;
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<string>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<string>> state, IValueArray value)
      {
        // This is an error case
        return state.InvalidValue();
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<string>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<string>> state, string columnName)
      {
        // Names are not checked against the array here, and each text is pushed as given.
        return Tuple.Create(state.Item1, state.Item2.SafePush(columnName)).Repeat();
      }

      public override CurryState<Tuple<IValueArray, PersistentStack<string>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<string>> state, bool value)
      {         
        string s = value ? "1" : "0";
        return Tuple.Create(state.Item1, state.Item2.SafePush(s)).Repeat();
      }
      
      public override CurryState<Tuple<IValueArray, PersistentStack<string>>> Visit(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<string>> state, CalcValueError value)
      {
        // Any incoming error is replaced by the invalid-value error before the base visitor
        // handles it.
        return base.Visit(context, state, CalcValueError.InvalidValue);
      }

      public override Core.Values.Variant GetResult(IRuntimeFunctionContext context, Tuple<IValueArray, PersistentStack<string>> state)
      {
        if (state.Item2 == null)
        {
          // Without column names the array that was passed in is returned, when allowed
          if (_allowNoColNames)
          {
            return RuntimeValueProxy.Proxy.CreateValue(state.Item1);
          }
          return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
        // The stack is read oldest first, so ACOLNAME(X,"a","b") renames the columns with ["a",
        // "b"].
        string[] columnNames = state.Item2.ToFifoArray();
        var result = new ArrayRenameColumnView(state.Item1, columnNames);
        return RuntimeValueProxy.Proxy.CreateValue(result);
      }
    }
  }
}
