/*
 * Converts variants to Guid, accepting Guid values directly and parsing strings. Every other type,
 * special codes included, fails through the base class.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public class ValueConverterGuid<TContext> : CoreValueConverter<Guid, TContext>
    {
        public override Guid? Visit(TContext context, Guid value)
        {
            return value;
        }

        public override Guid? Visit(TContext context, string value)
        {
            // A failed parse returns null, which ConvertValue reports as an error.
            return Net35CompatibilityHelper.TryParseGuid(value, out var result) ? result : default(Guid?);
        }
    }
}
