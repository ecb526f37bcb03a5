/*
 * Implements ACOLS, which returns the column count of its array argument through the curry base,
 * with GetNumCols as the step that reads NumCols.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
  [FunctionMetadata(RuntimeFunctionNames.Acols)]
  public class RuntimeFunctionAcols : CurryArray<int>, IRuntimeFunction
  {
    /// <summary>Initializes an instance of the ACOLS function.</summary>
    public RuntimeFunctionAcols()
      : base(GetNumCols, CurryResult.InvalidValue, CurryVisitor<int>.SimpleReturn)
    {
    }

    public override CurryState<int> VisitSpecial(IRuntimeFunctionContext context, int state, VariantTypeCode specialType)
    {
      switch (specialType)
      {
        case VariantTypeCode.Empty:
        case VariantTypeCode.Unset:
          // An empty or unset argument gives 0 columns instead of an error, and every other
          // special type goes to the base handling.
          return CurryState.SimpleReturn(0);
      }
      return base.VisitSpecial(context, state, specialType);
    }

    private static int GetNumCols(IRuntimeFunctionContext context, int state, IValueArray array)
    {
      return array.NumCols;
    }
  }
}
