/*
 * Returns its first argument unchanged, with error values turned into Empty, unless the context is
 * a form that should not be linked. An optional second boolean argument forces the value through
 * even in that case. Call accepts one or two arguments, then Implementation resolves the first
 * through a nested visitor that overrides only the error case.
 */
using System;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(354)]
  public class RuntimeFunctionLnk : IRuntimeFunction
  {
    #region Value Resolve Visitor

    /// <summary>
    /// Resolves values as the base visitor does, with true passed to its constructor, but maps
    /// error values to Empty.
    /// </summary>
    private class ResolveValueSuppressErrors : ResolveValueVisitor
    {
      private ResolveValueSuppressErrors() : base(true) { }

      public static Variant Resolve(IRuntimeFunctionContext context, Variant value)
      {
        return value.Accept(context, value, Visitor);
      }

      private static readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> Visitor = new ResolveValueSuppressErrors();

      /// <summary>
      /// Only error values are overridden; every other kind of value keeps the base resolution.
      /// </summary>
      public override Variant Visit(IRuntimeFunctionContext context, Variant state, CalcValueError value)
      {
        // Suppress error
        return RuntimeValueProxy.Empty;
      }
    }

    #endregion


    #region IRuntimeFunction Members

    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
      {
        context.RecordErrorEvent("wrong number of arguments to function LNK");
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      }
      return Implementation(context, arguments);
    }

    public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      var arg1 = ResolveValueSuppressErrors.Resolve(context, arguments.PopArg());
      // Without a second argument the flag is false; a second argument that cannot be read as a
      // boolean gives null, which leads to the invalid-value result.
      var arg2 = arguments.HasArgsRemaining ? ValueResolver.ResolveBool(context, arguments.PopArg()) : false;

      if (!arg2.HasValue)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;

      // Check form link
      if (!arg2.Value && context.IsFormNoLink)
        return RuntimeValueProxy.Empty;

      // Just return the value
      return arg1;
    }

    #endregion
  }
}
