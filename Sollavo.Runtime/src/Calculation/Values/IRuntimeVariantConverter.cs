/*
 * Pairs a visitor that converts runtime variants to TValue with a dispatcher that converts TValue
 * back to RuntimeValue.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public interface IRuntimeVariantConverter<TValue>
    {
        IRuntimeVariantVisitor<System.UnusedType, TValue> ToConverter { get; }
        IRuntimeValueDispatcher<TValue, RuntimeValue> FromConverter { get; }
    }
}
