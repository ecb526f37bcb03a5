/*
 * Reads a named property from a value. The call requires two arguments, Implementation resolves
 * the object fully, unwraps the property name from an app-defined value, and dispatches only the
 * name "Count", to CountProperty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.GetProperty">GetProperty</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.GetProperty)]
    public class RuntimeFunctionGetproperty : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function GetProperty");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        private static Variant CountProperty(IRuntimeFunctionContext context, Variant value)
        {
            // Strings count characters by Length, so "hello" gives 5. Value lists are enumerated
            // with Count(), so a three-item list gives 3. Any other type gives the invalid-value
            // error.
            switch ((VariantTypeCode)value.GetValueType().TypeNum)
            {
                case VariantTypeCode.String:
                    return RuntimeValueProxy.Proxy.CreateValue(value.ActualValue<string>().Length);
                case VariantTypeCode.ValueList:
                    return RuntimeValueProxy.Proxy.CreateValue(value.ActualValue<IEnumerable<Variant>>().Count());
                default:
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Object, Variant Property)
        {
            Object = context.DeepResolveToValue(Object);

            // The property argument is not resolved first; it is read directly as an app-defined
            // value whose inner value is a string.
            var propertyName = Property.ActualValue<AppDefinedValue>().Value.ActualValue<string>();
            // The comparison is ordinal and case-sensitive, so "count" falls through to the
            // not-implemented error.
            if (propertyName == "Count")
            {
                return CountProperty(context, Object);
            }

            return RuntimeValueProxy.RuntimeErrorNotImplemented;
        }
    } // RuntimeFunctionGetproperty (class)
}   // namespace
