/*
 * Works out a value slot's override state from its entered, calculated and static values, and
 * resets or copies those values.
 */
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
	public static class ValueSlotExtensions
	{
		public static bool IsOverridden(this IValueSlot valueSlot)
		{
			// An entered value counts as an override only when the slot is calculated or the entry
			// differs from a set static value; a null static value counts as no difference.
			return valueSlot.EnteredValue.IsSet && (IsCalculated(valueSlot) || valueSlot.IsDifferentFromStaticValue());
		}

		private static bool IsDifferentFromStaticValue(this IValueSlot valueSlot)
		{
			if (valueSlot.StaticValue == null)
			{
				return false;
			}

			return valueSlot.StaticValue.IsSet && !valueSlot.EnteredValue.Equals(valueSlot.StaticValue);
		}

		public static bool IsCalculated(this IValueSlot valueSlot)
		{
			return valueSlot.CalculatedValue.IsSet;
		}

		public static void ClearOverride(this IValueSlot valueSlot)
		{
			if (!valueSlot.EnteredValue.IsSet)
			{
				return;
			}

			// Clears to Empty only when both the calculated and static values are the Unset
			// instance itself, otherwise to Unset.
			valueSlot.Value = 
				ReferenceEquals(valueSlot.CalculatedValue, Variant.Unset) &&
				ReferenceEquals(valueSlot.StaticValue, Variant.Unset)
                ?
				Variant.Empty :
				Variant.Unset;
		}

		public static void ClearCalculated(this IValueSlot valueSlot)
		{
			if (!valueSlot.CalculatedValue.IsSet)
			{
				return;
			}

			valueSlot.CalculatedValue = Variant.Unset;
		}

		public static void CopyFrom(this IValueSlot dest, IValueSlot source)
		{
			dest.CalculatedValue = source.CalculatedValue;
			dest.Value = source.EnteredValue;
		}
	}
}
