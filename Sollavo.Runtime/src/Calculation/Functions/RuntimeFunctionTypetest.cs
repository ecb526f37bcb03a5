/*
 * Tests whether a value matches the type named by a type descriptor and returns the answer as a
 * Boolean. The type argument must resolve to an app-defined value of BuiltInType.Type holding a
 * type-code string. MatchesTypeCodeString compares that string with the fully resolved value.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.TypeTest">TypeTest</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.TypeTest)]
    public class RuntimeFunctionTypetest : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function TypeTest");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant value, Variant type)
        {
            var typeArgErr = false;
            var typeApp = context.ResolveToAppDefinedValue(type, ref typeArgErr);
            value = context.DeepResolveToValue(value);

            // Checking the flag before AppTypeNum keeps typeApp unread when its resolution failed.
            if (!typeArgErr)
            {
                if (typeApp.AppTypeNum == BuiltInType.Type)
                {
                    var typecode = context.ResolveToString(typeApp.Value, ref typeArgErr);
                    bool typeTestResult = RuntimeValueProxy.Proxy.MatchesTypeCodeString(value, typecode, ref typeArgErr);
                    // A false match still returns false here; only resolution or type-code errors
                    // reach the fallback.
                    if (!typeArgErr)
                    {
                        return RuntimeValueProxy.Proxy.CreateValue(typeTestResult);
                    }
                }
            }

            // Reached on any error or when the descriptor is not of BuiltInType.Type, so a wrong
            // kind of descriptor gives an error, not false.
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    } // RuntimeFunctionTypetest (class)
}   // namespace
