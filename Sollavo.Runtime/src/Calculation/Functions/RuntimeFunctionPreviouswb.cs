/*
 * Reads the value stored under a fixed formset variable name through the inherited GetValue
 * helper, passing along an optional boolean. Call turns more than one argument, or an argument
 * that fails boolean conversion, into an invalid value, but it still attempts the conversion
 * first.
 */
using Sollavo.Runtime.Calculation.Values;
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
  [FunctionMetadata(495)]
  public class RuntimeFunctionPreviouswb : RuntimeFunctionGetWBName, IRuntimeFunction
  {
    public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
    {
      bool errorOccured = false;
      if (arguments.NumArguments > 1)
      {
        context.RecordErrorEvent("wrong number of arguments to function PREVIOUSWB");
        errorOccured = true;
      }
      // With no argument the flag is false; a conversion error sets errorOccured by reference.
      bool argUnknown = arguments.NumArguments > 0 ? context.ResolveAndConvertToBool(arguments.Arg0, ref errorOccured) : false;
      if (errorOccured)
        return RuntimeValueProxy.RuntimeErrorInvalidValue;
      else
        return Implementation(context, argUnknown);
    }

    public Variant Implementation(IRuntimeFunctionContext context, bool argUnknown)
    {
      // The key joins a fixed prefix and name; GetValue in the base class does the lookup.
      string previousWb = "FormsetVar." + "PriorActiveForm";

      return GetValue(context, previousWb, argUnknown);
    }
  }
}
