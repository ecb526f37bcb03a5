using System;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// Extension helpers that test, convert, order and format engine values against one-letter type
	/// codes and the prefixed string scheme.
	/// </summary>
	public static class RuntimeRawValueTypeServicesExtensions
	{
		#region Fudge Factor

		/// <summary>
		/// Relative tolerance used when ordering numbers: two values count as equal when their
		/// difference is within this fraction of the first value's magnitude.
		/// </summary>
		public const double FudgeFactor = 2.5E-16;

		/// <summary>
		/// Scales a magnitude into an allowed positive difference; for example 4.0 gives 1.0E-15.
		/// </summary>
		public static double FudgeFp(double value)
		{
			return value * FudgeFactor;
		}

		/// <summary>
		/// Negative counterpart of FudgeFp, used as the lower bound when the difference is below
		/// zero.
		/// </summary>
		public static double FudgeFpNeg(double value)
		{
			return value * -FudgeFactor;
		}

		#endregion Fudge Factor

		/// <summary>
		/// Converts the value to the type indices by the Datum/MX type code string, returning
		/// Variant.FailedMatch for conversion errors and setting gotError if the typeCode
		/// is not recognized.
		/// </summary>
		public static Variant ConvertUsingTypeCode(this IRuntimeVariantTypeServices typeServices, Variant value, string typeCodeString, ref bool gotError)
		{
			// Stays false for codes that only set gotError, so those return the input value
			// unchanged rather than FailedMatch.
			var conversionError = false;
			switch (typeCodeString) {
				case "e":
				case "p":
				case "u":
				case "z":
					gotError = true;
					break;

				// "N" and "d" both force a double, so an empty input becomes whatever
				// ConvertToDouble yields for empty, unlike "n" below.
				case "N":
				case "d":
					value = typeServices.CreateValue(typeServices.ConvertToDouble(value, ref conversionError));
					break;

				case "n":
					// Empty input under "n" returns Unset right away and is never converted.
					if (value.IsEmpty) {
						return Variant.Unset;
					}
					value = typeServices.CreateValue(typeServices.ConvertToDouble(value, ref conversionError));
					break;

				case "i":
					value = typeServices.CreateValue(typeServices.ConvertToInt32(value, ref conversionError));
					break;

				case "B":
					value = typeServices.CreateValue(typeServices.ConvertToBool(value, ref conversionError));
					break;

				case "T":
					value = typeServices.CreateValue(typeServices.ConvertToString(value, ref conversionError));
					break;

				case "g":
					value = typeServices.CreateValue(typeServices.ConvertToGuid(value, ref conversionError));
					break;

				case "D":
					value = typeServices.CreateValue(typeServices.ConvertToDateTime(value, ref conversionError));
					break;

				case "c":
					value = typeServices.CreateValue(typeServices.ConvertToDecimal(value, ref conversionError));
					break;

				// Code "b" converts to a byte array, as MatchesTypeCodeString treats "b".
				case "b":
					value = typeServices.CreateValue(typeServices.ConvertToByteArray(value, ref conversionError));
					break;

				case "L":
					var convertedList= typeServices.ConvertToValueList(value, ref conversionError);
					// On a failed list conversion the value is left alone here and replaced with
					// FailedMatch after the switch.
					if (conversionError) {
						break;
					}
					value = typeServices.CreateValueFromList(convertedList);
					break;

				case "A":
					gotError = true;
					break;

				case "E":
					gotError = true;
					break;

				case "_":
					break;

				default:
					gotError = true;
					break;
			}

			// Any conversion failure wins over the converted value; callers must check for
			// FailedMatch as well as gotError.
			if (conversionError) {
                value = Variant.FailedMatch;
            }
        	return value;
        }
		
		/// <summary>
		/// Determines if Variant matches the Datum/MX Type code string.
		/// </summary>
		public static bool MatchesTypeCodeString(this IRuntimeVariantTypeServices typeServices, Variant value, string typeCodeString, ref bool gotError)
		{
			// Unknown codes, and "p", set gotError and return false; a false result alone does not
			// mean the code is valid.
			switch (typeCodeString) {
				case "_":
					// Value is unspecified, so everything met this criteria
					return true;

				case "e":
					return value.IsEmpty;

				case "u":
					return value.IsUnset;

				case "p":
					gotError = true;
					return false;

				case "z":
					return value.IsAppDefinedValue;
				
				case "d":
					return value.IsDouble;

				case "N":
					// "N" accepts both kinds of empty as numeric, while "n" below rejects them.
					switch (value.GetValueType()) {
	                    case VariantTypeInfo.Empty:
	                    case VariantTypeInfo.StickyEmpty:
	                    case VariantTypeInfo.Double:
	                    case VariantTypeInfo.Int32:
	                    case VariantTypeInfo.Decimal:
							return true;
		
						default:
							return false;
					}

				case "n":
					// Only non-empty numerics
					switch (value.GetValueType()) {
	                    case VariantTypeInfo.Double:
	                    case VariantTypeInfo.Int32:
	                    case VariantTypeInfo.Decimal:
							return true;
		
						default:
							return false;
					}

				case "i":
					// STRICTLY an int, not empty, not unset
					return value.IsInt32;

				case "B":
					// STRICTLY an Boolean
					return value.IsBool;

				case "T":
					// STRICTLY an String, not empty
					return value.IsString;

				case "g":
					// STRICTLY an Guid
					return value.IsGuid;

				case "D":
					// STRICTLY an DateTime
					return value.IsDateTime;

				case "c":
					// STRICTLY an decimal
					return value.IsDecimal;

				case "b":
					// STRICTLY an byte array
					return value.IsByteArray;

				case "L":
					// STRICTLY an value list
					return value.IsValueList;

				case "A":
					return RuntimeRawValueExtensions.IsValueArray(value) || RuntimeRawValueExtensions.IsCellDataArray(value);
				
				case "E":
					return RuntimeRawValueExtensions.IsError(value);

				default:
					gotError = true;
					return false;
			}
		}

		/// <summary>
		/// Returns -1, 0 or 1. Numbers are equal within the relative tolerance, numbers and strings
		/// may equal Empty, and anything else is ordered by value type.
		/// </summary>
		public static int Compare(this IRuntimeVariantTypeServices typeServices, Variant v1, Variant v2)
		{
			// Special handling of numeric comparison to allow for rounding errors
			if (v1.IsNumeric) {
				var d1 = v1.ActualNumericValue();
				if (v2.IsNumeric) {
	    	        // Handle floating point fudge:
					// Do the Variants cause us to return a valid double for each Variant?
					// and is v1 & v2 within Fudge factor bounds (i.e. 2.5E-16)
					var d2 = v2.ActualNumericValue();
	                // The tolerance scales with |d1| only, so it is asymmetric: comparing 1.0 with
	                // 0.0 gives 1, but a tiny d1 against a large d2 still gets almost no slack.
	                var difference = d1 - d2;
					var neg = (d1 < 0 ? -d1 : d1);
	
					// Written as !(difference < 0) so a NaN difference falls into this branch and
					// yields 1.
					if (!(difference < 0))
					{
						return (difference <= FudgeFp(neg) ? 0 : 1);
					}

					if (difference >= FudgeFpNeg(neg))
						return 0;

					return -1;
				}
				else if (v2.IsEmpty) {
					// Allow the IsNumeric cases to match Empty
					if (!(d1 < 0))
					{
						// Against Empty the tolerance is absolute, not relative: 2.0E-16 equals
						// Empty, 3.0E-16 is greater.
						return (d1 <= FudgeFactor ? 0 : 1);
					}

					if (d1 >= -FudgeFactor)
						return 0;

					return -1;
				}
			}
			else if (v2.IsNumeric) {
				var d2 = v2.ActualNumericValue();
				if (v1.IsEmpty) {
					// Allow case of Empty = <2.5E-16 <= EMPTY
					if (d2 < 0)
					{
						// Mirror of the case above with the operands swapped, so the signs of the
						// results are inverted.
						return (d2 >= -FudgeFactor ? 0 : 1);
					}

					if (d2 <= FudgeFactor)
						return 0;

					return -1;
				}
			}
			else if (v1.IsString) {
				if (v2.IsString) {
					// Uses culture-sensitive string.CompareTo, so the order depends on the current
					// culture.
					return v1.ActualValue<string>().CompareTo(v2.ActualValue<string>());
				}
				if (v2.IsEmpty) {
					// A null or empty string counts as equal to Empty; any other string is
					// greater.
					return string.IsNullOrEmpty(v1.ActualValue<string>()) ? 0 : 1;
				}
			}
			else if (v2.IsString) {
				if (v1.IsEmpty) {
					return string.IsNullOrEmpty(v2.ActualValue<string>()) ? 0 : -1;
				}
			}
			else if (v1.IsBool && v2.IsBool) {
				var b1 = v1.ActualValue<bool>();
				var b2 = v2.ActualValue<bool>();
				if (!b1 && (b2)) {
					return -1;
				}
				if (b1 && (!b2)) {
					return 1;
				}
				return 0;
			}
			else if (RuntimeRawValueExtensions.IsError(v1) && RuntimeRawValueExtensions.IsError(v2)) {
	            var e1 = v1.ActualValue<CalcValueError>();
	            var e2 = v2.ActualValue<CalcValueError>();
				if (e1 < e2) {
					return -1;
				}
				if (e1 > e2) {
					return 1;
				}
				return 0;
			}
			else if (RuntimeRawValueExtensions.IsValueArray(v1) && RuntimeRawValueExtensions.IsValueArray(v2)) {
	            throw new NotImplementedException("No comparison for Arrays yet");
			}
			else if (RuntimeRawValueExtensions.IsArrayRef(v1) && RuntimeRawValueExtensions.IsArrayRef(v2)) {
	            throw new NotImplementedException("No comparison for Arrays yet");
			}

			 // Don't have solution to equality, so go in value type order 
			var t1 = v1.GetValueType();
			var t2 = v2.GetValueType();

			if (t1 < t2) {
				return -1;
			}

			if (t1 > t2) {
				return 1;
			}

			return 0;
		}


		/// <summary>
		/// Converts a value to a string using the DATUM / MX prefix scheme
		/// </summary>
		/// <param name="typeServices">A type services instance.</param>
		/// <param name="value">The value to convert.</param>
		/// <returns>A DATUM / MX prefixed string.</returns>
		public static string AsMxPrefixedString(this IRuntimeVariantTypeServices typeServices, Variant value)
		{
			// Produces the format read by CreateFromMxPrefixedString: R number, S string, BT/BF
			// bool, N empty, U guid.
			var result = new System.Text.StringBuilder();
			switch (value.ValueType) {
			case VariantTypeInfo.Decimal:
				result.Append('R');
				// Decimal and int use culture-sensitive ToString, so the decimal separator follows
				// the current culture.
				result.Append(value.ActualValue<decimal>().ToString());
				break;

			case VariantTypeInfo.Double:
				result.Append('R');
				// "R" round-trip format keeps every bit of the double for re-parsing.
				result.Append(value.ActualValue<double>().ToString("R"));
				break;

			case VariantTypeInfo.Int32:
				result.Append('R');
				result.Append(value.ActualValue<int>().ToString());
				break;

			case VariantTypeInfo.String:
				result.Append('S');
				result.Append(value.ActualValue<string>());
				break;

			case VariantTypeInfo.Boolean:
				result.Append(value.ActualValue<bool>() ? "BT" : "BF");
				break;

			case VariantTypeInfo.Empty:
			case VariantTypeInfo.StickyEmpty:
				result.Append('N');
				break;

			case VariantTypeInfo.DateTime:
				result.Append('R');
				// Dates are written as OLE Automation numbers under R, so they read back as
				// numbers, not dates.
				result.Append(value.ActualValue<DateTime>().ToOADate());
				break;

			case VariantTypeInfo.Guid:
				result.Append('U');
				// "N" formats the guid as 32 hex digits with no hyphens.
				result.Append(value.ActualValue<Guid>().ToString("N"));
				break;

			case VariantTypeInfo.Unset:
				throw new InvalidOperationException();

			case VariantTypeInfo.Error:
			case VariantTypeInfo.Reference:
			case VariantTypeInfo.ValueArrayRef:
	        case VariantTypeInfo.CellDataArray:
	        case VariantTypeInfo.ValueArray:
	            throw new NotImplementedException();

			case VariantTypeInfo.ByteArray:
			case VariantTypeInfo.ValueList:
			default:
				throw new ArgumentOutOfRangeException();
			}

			return result.ToString();
		}
	}
}
