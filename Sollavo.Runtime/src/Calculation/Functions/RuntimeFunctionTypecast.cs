/*
 * Converts a value to the type named by a type descriptor. The second argument must resolve to an
 * app-defined value of BuiltInType.Type whose inner value is a type-code string. The fully
 * resolved first argument is then converted with ConvertUsingTypeCode.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.TypeCast">TypeCast</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.TypeCast)]
    public class RuntimeFunctionTypecast : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function TypeCast");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant value, Variant type)
        {
            var typeArgErr = false;
            var typeApp = context.ResolveToAppDefinedValue(type, ref typeArgErr);
            var resultVal = context.DeepResolveToValue(value);

            // The && keeps typeApp from being read when resolving it already failed. Any other app
            // type counts as an error.
            if (!typeArgErr && typeApp.AppTypeNum == BuiltInType.Type)
            {
                var typecode = context.ResolveToString(typeApp.Value, ref typeArgErr);
                // typeArgErr is checked only afterwards, so conversion still runs when
                // ResolveToString failed, but its result is then dropped.
                resultVal = RuntimeValueProxy.Proxy.ConvertUsingTypeCode(resultVal, typecode, ref typeArgErr);
            }
            else
            {
                typeArgErr = true;
            }

            // Any failure along the way yields the invalid-value error rather than a partial
            // value.
            if (typeArgErr)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return resultVal;
        }
    } // RuntimeFunctionTypecast (class)
}   // namespace
