/*
 * Extension methods on IRuntimeVariantFactory that turn arrays, arbitrary .NET objects, one-letter
 * prefixed strings and sequences into Variant values. CreateFromObject asks RuntimeVariantTypeInfo
 * for a numeric type code and dispatches on it, either to the matching factory overload or to a
 * fixed Variant. CreateValuesFromObjects builds on it lazily and applies the caller's error
 * policy. The only shared state is a static character array used to decide integer versus double
 * parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Parser;

namespace Sollavo.Runtime.Calculation.Values
{
	public static class RuntimeRawValueFactoryExtensions
	{
		/// <summary>
		/// Create a RawValue from a IValueArrayBase.
		/// </summary>
		/// <param name="factory">Factory creator</param>
		/// <param name="array">Source IValueArrayBase</param>
		/// <returns>Created RawValue</returns>
		public static Variant CreateValue(this IRuntimeVariantFactory factory, IValueArrayBase array)
		{
			// ICellDataArray is tested first, so an object implementing both interfaces is created
			// through the cell-data overload.
			var a = array as ICellDataArray;
			if (a != null) {
				return factory.CreateValue(a);
			}
			var v = array as IValueArray;
			if (v != null) {
				return factory.CreateValue(v);
			}
			throw new InvalidCastException("IValueArrayBase is something other than IValueArray or ICellDataArray?!?");
		}

		/// <summary>
		/// Create a RawValue from a .NET object.
		/// </summary>
		/// <param name="factory">Factory creator</param>
		/// <param name="obj">.NET object</param>
		/// <param name="gotError">Conversion error</param>
		/// <returns>Created RawValue</returns>
		public static Variant CreateFromObject(this IRuntimeVariantFactory factory, object obj, ref bool gotError)
		{
			// The switch only ever sets gotError to true and never clears it, so callers must
			// start it at false. A code with no case leaves the result null and gotError
			// unchanged.
			var typeInfo = RuntimeVariantTypeInfo.FromTypeOfObject<Variant>(obj);

			Variant value = null;
            switch (typeInfo.TypeNum) {
			case 0:
				gotError = true;
				break;

			case 1:
				value = Variant.Unset;
				break;

			case 2:
				value = Variant.Empty;
				break;

			case 3:
				value = Variant.StickyEmpty;
				break;

			case 4:
				value = factory.CreateValue((double)obj);
				break;

			case 5:
				value = factory.CreateValue((int)obj);
				break;

			case 6:
				value = factory.CreateValue((string)obj);
				break;

			case 7:
				value = factory.CreateValue((bool)obj);
				break;

			case 8:
				value = factory.CreateValue((Guid)obj);
				break;

			case 9:
				value = factory.CreateValue((DateTime)obj);
				break;

			case 10:
				value = factory.CreateValue((bool)obj);
				break;

			case 11:
				value = factory.CreateValue((byte[])obj);
				break;

			case 12:
				value = factory.CreateValue((decimal)obj);
				break;

			case 13:
				gotError = true;
				break;

			case 14:
				value = Variant.FailedMatch;
				break;

			case 15:
				gotError = true;
				break;

			case 32:
				value = factory.CreateValue((CalcValueError)obj);
				break;

			case 33:
				value = factory.CreateValue((Reference.IReference)obj);
				break;

			case 34:
				value = factory.CreateValue((ICellDataArray)obj);
				break;

			case 35:
				gotError = true;
				break;

			case 37:
				value = factory.CreateValue((IValueArray)obj);
				break;

			case 38:
				gotError = true;
				break;
			}

            return value;
        }

		private static char[] _nonIntegerChars = new[] {'.', 'e', 'E'};

		/// <summary>
		/// Create a Variant from a string preceded by
		/// R = numeric, B = boolean, S = string, U = guid, N = empty, E = error, G = graphic.
		/// Any other prefix throws an InvalidCastException.
		/// </summary>
		public static Variant CreateFromMxPrefixedString(this IRuntimeVariantFactory converter, string value)
		{
			// Null or "" returns Empty before value[0] is read, so the indexing below cannot fail
			// on an empty string.
			if (string.IsNullOrEmpty(value)) {
				return Variant.Empty;
			}
			string s;
			CalcValueError errorCode;

			char prefix = value[0];
			switch (prefix) {
			case 'B':	// bool
				// A bare "B" is false. Only '1', 'T' or 't' as the second character give true, so
				// "BT" is true while "BF", "B0" or "Bx" are false.
				if (value.Length == 1) {
					return converter.CreateValue(false);
				}
				switch (value[1]) {
				case '1':
				case 'T':
				case 't':
					return converter.CreateValue(true);
				}
				return converter.CreateValue(false);

			case 'R':	// Datum double prefix
				s = value.Substring(1);
				int iValue;
				if ((s.IndexOfAny(_nonIntegerChars) < 0) && Int32.TryParse(s, out iValue)) {
					return converter.CreateValue(iValue);
				}
				return converter.CreateValue(Convert.ToDouble(value.Substring(1)));

			case 'S':	// String
	            return converter.CreateValue(value.Substring(1));

			case 'N':	// Empty
	            return Variant.Empty;

			case 'E':	// Error
				// An unparseable error code breaks out of the switch and reaches the
				// InvalidCastException below.
				if (Parser.Parser.ParseErrorCode(value.Substring(1), out errorCode)) {
	                return converter.CreateValue(errorCode);
				}
				break;

			case 'U':	// GUID
			    // The GUID payload is passed on as a plain string, not parsed into a Guid.
			    return converter.CreateValue(value.Substring(1));

			case 'G':   // Graphic (Obsolete value type)
				// Any text after 'G' is ignored.
				return converter.CreateValue("#Graphic");
			}

			throw new InvalidCastException("Unrecognized prefix when converting string to value");
		}

		/// <summary>
        /// Create a sequence of variant values from a list of objects.
        /// </summary>
        /// <param name="converter">Current conversion services</param>
        /// <param name="errorHandling">
		/// What to do when a VariantConversionErrors value type is encountered
		/// </param>
        /// <param name="values">List of values from which to create variant values</param>
        /// <returns>List of created variant values</returns>
        public static IEnumerable<Variant> CreateValuesFromObjects(this IRuntimeVariantFactory converter, VariantConversionErrors errorHandling, IEnumerable<object> values
            )
        {
			// This is a lazy iterator, so nothing runs and no exception is thrown until the result
			// is enumerated. Elements that are already Variants pass through unconverted.
			foreach (var value in values)
			{
                if (value is Variant)
				{
                    yield return (Variant)value;
				}
                else
				{
					// The flag is reset for every element because CreateFromObject can only set
					// it, never clear it.
					var gotError = false;
                    var converted = converter.CreateFromObject(value, ref gotError);
				
                    if (gotError)
					{
                        switch (errorHandling)
						{
							// Skip yields nothing for the failing element, so the output can be
							// shorter than the input.
							case VariantConversionErrors.Skip:
								break;

							case VariantConversionErrors.ReturnError:
								yield return converter.CreateValue(CalcValueError.InvalidValue);
								break;

							case VariantConversionErrors.Throw:
								throw new ArgumentOutOfRangeException("values", value, "Cannot convert value from {0}".FormatWith(value.GetType().Name));

							case VariantConversionErrors.ReturnNull:
								yield return null;
								break;

							default:
								// An unknown policy throws only when a failing element is reached.
								// A sequence that converts cleanly never checks it.
								throw new ArgumentOutOfRangeException("errorHandling");
						}
					}
					else
					{
                        yield return converted;
					}
				}
			}
        }

		/// <summary>
		/// Select over a method group is lazy. The element type picks the matching CreateValue
		/// overload, and the three overloads below follow the same pattern.
		/// </summary>
		public static IEnumerable<Variant> CreateValues(this IRuntimeVariantFactory converter, IEnumerable<int> values)
		{
			return values.Select(converter.CreateValue);
		}

		public static IEnumerable<Variant> CreateValues(this IRuntimeVariantFactory converter, IEnumerable<string> values)
		{
			return values.Select(converter.CreateValue);
		}

		public static IEnumerable<Variant> CreateValues(this IRuntimeVariantFactory converter, IEnumerable<double> values)
		{
			return values.Select(converter.CreateValue);
		}

		public static IEnumerable<Variant> CreateValues(this IRuntimeVariantFactory converter, IEnumerable<bool> values)
		{
			return values.Select(converter.CreateValue);
		}
	}
}
