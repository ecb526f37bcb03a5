/*
 * Holds a shared object converter set once by the static constructor, plus extensions that wrap
 * strings as runtime values, either as a single array value or as a sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public static class RuntimeValueConverters
    {
		static RuntimeValueConverters()
		{
            SimpleObjectConverter = new SimpleObjectConverter();
		}

        public static IRuntimeVariantConverter<object> SimpleObjectConverter { get; private set; }
    }

    public static class RuntimeValueExtensions
    {
        public static T ConvertTo<TContext,T>(this RuntimeValue value, TContext context, IRuntimeVariantVisitor<TContext,T> converter)
        {
            return value.Accept(context, converter);
        }

        public static RuntimeValue ToRuntimeValueArray(this IEnumerable<string> value)
        {
            return RuntimeValue.Create(DataArray.Create(value.Select(RuntimeValue.Create), true));
        }

        public static IEnumerable<RuntimeValue> ToRuntimeValueList(this string value)
        {
            // Relies on an implicit conversion from string to RuntimeValue and returns a ready
            // one-element list.
            return new List<RuntimeValue> {value};
        }

        public static IEnumerable<RuntimeValue> ToRuntimeValueList(this IEnumerable<string> value)
        {
            // Select is deferred, so RuntimeValue.Create runs again for each string every time the
            // result is enumerated.
            return value.Select(RuntimeValue.Create);
        }
    }
}
