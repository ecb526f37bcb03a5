/*
 * Converter that always fails: every call sets gotError and returns default(TResult), which is
 * null for reference types and zero-like for value types.
 */
namespace Sollavo.Core.Values.Services
{
    public class DummyValueConverter<TContext, TResult> : IValueConverter<TContext, Variant, TResult>
    {
        public TResult ConvertValue(TContext context, Variant value, ref bool gotError)
        {
            gotError = true;
            return default(TResult);
        }
    }
}
