/*
 * Converts between strings and Variant values for user entry and criteria text. Each String-to-X
 * helper follows the Try pattern: it returns whether the text matched and sets the out value
 * either way. CreateValueCriteriaString chains these helpers in a fixed order to pick the
 * narrowest type. CreateUserEntryFromValue goes the other way and turns a Variant back into the
 * text a user would type.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Unparser;

namespace Sollavo.Runtime.Calculation.Values
{
	public static class ValueConverterHelper
	{
		#region Regex's

		/// <summary>
		/// The optional final e means 1, t, tru and true match in any case; the false pattern
		/// likewise accepts 0, f, fals and false.
		/// </summary>
		private static readonly Regex _isBooleanTrue = new Regex("^(1|t|true?)$", RegexOptions.IgnoreCase | RegexOptions.Compiled, Constants.RegexTimeout);
        private static readonly Regex _isBooleanFalse = new Regex("^(0|f|false?)$", RegexOptions.IgnoreCase | RegexOptions.Compiled, Constants.RegexTimeout);

        #endregion Regex's

        #region Static Methods

		/// <summary>
		/// Matches only #Value, #Name and #Ref, ignoring case; when nothing matches, result is
		/// still set to InvalidValue but false is returned.
		/// </summary>
		public static bool StringToCalcValueError(string value, out CalcValueError result)
		{
			if (value.Equals("#Value", StringComparison.OrdinalIgnoreCase))
			{
				result = CalcValueError.InvalidValue;
				return true;
			}

			if (value.Equals("#Name", StringComparison.OrdinalIgnoreCase))
			{
				result = CalcValueError.InvalidName;
				return true;
			}

			if (value.Equals("#Ref", StringComparison.OrdinalIgnoreCase))
			{
				result = CalcValueError.InvalidReference;
				return true;
			}

			result = CalcValueError.InvalidValue;
			return false;
		}

		public static bool StringToBoolean(string value, bool strict, out bool result)
		{
			// Strict mode accepts only True or False in any case, so 1 or t are rejected here.
			if (strict)
			{
				if (value.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase))
				{
					result = true;
					return true;
				}

				if (value.Equals(bool.FalseString, StringComparison.OrdinalIgnoreCase))
				{
					result = false;
					return true;
				}
			}
			else
			{
				if (_isBooleanTrue.IsMatch(value))
				{
					result = true;
					return true;
				}

				if (_isBooleanFalse.IsMatch(value))
				{
					result = false;
					return true;
				}
			}

			result = false;
			return false;
		}

		public static bool StringToInt(string value, out int result)
		{
			return int.TryParse(value, out result);
		}

        public static bool StringToDouble(string value, out double result)
		{
			// The Number style allows whitespace, a sign, a decimal point and thousands
			// separators, plus an exponent; the null provider leaves the separators to the current
			// culture.
			return double.TryParse(value, NumberStyles.Number | NumberStyles.AllowExponent, null, out result);
		}

		public static bool UnwrapString(string value, char wrappingChar, out string unquotedString)
		{
			int n = value.Length;

			// At least three characters are needed, so a bare pair of wrapping characters is
			// returned unchanged; e.g. 'ab' yields ab.
			if (n >= 3 && value[0] == wrappingChar && value[n - 1] == wrappingChar)
			{
                unquotedString = value.Substring(1, n - 2);
				return true;
			}
			unquotedString = value;
			return false;
		}
        
		public static bool IsEqualTo(Variant value, object obj, IRuntimeVariantTypeServices typeServices)
		{
			// Enums report their underlying integral type code, so an Int32-backed error enum is
			// matched before the switch rather than in its Int32 case.
			if (obj is CalcValueError)
			{
				// An error only equals an error Variant that holds the same code.
				return value.IsError() && value.ActualValue<CalcValueError>() == (CalcValueError) obj;
			}

			switch (Type.GetTypeCode(obj.GetType()))
			{
				case TypeCode.Boolean:
					return value.IsBool && value.ActualValue<bool>() == (bool) obj;

				case TypeCode.Int32:
					return value.IsInt32 && value.ActualValue<int>() == (int) obj;

				case TypeCode.Double:
					return value.IsDouble && value.ActualValue<double>() == (double) obj;

				case TypeCode.String:
					return value.IsString && value.ActualValue<string>() == (string) obj;

				default:
					if (obj is Variant)
					{
						return RuntimeValueProxy.Proxy.IsEqualTo(value, (Variant)obj);
					}
					return false;
			}
		}

		public static string CreateUserEntryFromValue(Variant value, IRuntimeVariantTypeServices typeServices)
		{
			switch (value.GetValueType())
			{
				case VariantTypeInfo.Double:
					// Numbers are formatted with the current culture.
					return value.ActualValue<double>().ToString();

				case VariantTypeInfo.Int32:
					return value.ActualValue<int>().ToString();

				case VariantTypeInfo.String:
					return value.ActualValue<string>();

				case VariantTypeInfo.Boolean:
					return value.ActualValue<bool>() ? "TRUE" : "FALSE";

				case VariantTypeInfo.Error:
					return ValueUnparser.CalcValueErrorToString(value.ActualValue<CalcValueError>());

				case VariantTypeInfo.Unset:
				case VariantTypeInfo.Empty:
					return string.Empty;

				case VariantTypeInfo.Reference:
					throw new InvalidOperationException("Cannot convert reference value to user entry string");

				default:
					throw new ArgumentOutOfRangeException("value", "CreateUserEntryFromValue does not handle this value type");
			}
		}

		public static Variant CreateValueCriteriaString(string value)
		{
			// Order decides the type: error, then Int32, then double, then strict Boolean, then
			// single-quoted string, else the raw text. For example, 12 gives Int32 12, 1.5 a
			// double, TRUE a Boolean, '12' the string 12 and abc the string abc.
			if (string.IsNullOrEmpty(value))
			{
				return Variant.Empty;
			}

			if (StringToCalcValueError(value, out CalcValueError errorResult))
			{
				return RuntimeValueProxy.Proxy.CreateValue(errorResult);
			}

            if (StringToInt(value, out int intResult))
			{
				return RuntimeValueProxy.Proxy.CreateValue(intResult);
			}

			if (StringToDouble(value, out double doubleResult))
			{
				return RuntimeValueProxy.Proxy.CreateValue(doubleResult);
			}

			if (StringToBoolean(value, true, out bool boolResult))
			{
				return RuntimeValueProxy.Proxy.CreateValue(boolResult);
			}

			if (UnwrapString(value, '\'', out string stringResult))
			{
				return RuntimeValueProxy.Proxy.CreateValue(stringResult);
			}

			return RuntimeValueProxy.Proxy.CreateValue(value);
		}

		/// <summary>
		/// User entry is parsed exactly like criteria text.
		/// </summary>
		public static Variant CreateValueFromUserEntry(string value)
		{
			return CreateValueCriteriaString(value);
		}

		#endregion Static Members		
	}
}
