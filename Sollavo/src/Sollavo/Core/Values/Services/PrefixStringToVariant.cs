/*
 * Parses text into a Variant, where the first character is a type prefix registered in
 * VariantTypeInfo and the rest is the payload. The prefix picks the parse. A value list splits its
 * payload on unescaped pipes and parses each piece the same way. For example, LI1|Sa\|b gives a
 * list of Int32 1 and the string a|b.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollavo.Core.Values.Services
{
	public class PrefixStringToVariant : IValueConverter<UnusedType, string, Variant>
	{
		/// <summary>
		/// Matches a pipe not preceded by a backslash, so an escaped \| survives the split and is
		/// unescaped afterwards; the timeout bounds matching time.
		/// </summary>
		private static readonly Regex ValueListSplitter = new Regex(@"(?<!\\)\|", RegexOptions.Compiled, Constants.RegexTimeout);

		private IEnumerable<Variant> ConvertValueList(UnusedType context, string value)
		{
			// ToList parses every element now, so a bad element throws here rather than when the
			// list is later enumerated.
			return SplitStrings(value).Select(s => ConvertValue(context, s)).ToList();
		}

		private static IEnumerable<string> SplitStrings(string substring)
		{
			return ValueListSplitter.Split(substring).Select(s=> s.Replace(@"\|", "|"));
		}

		public Variant ConvertValue(UnusedType context , string value , ref bool gotError )
		{
			if (gotError || string.IsNullOrEmpty(value))
				return Variant.Empty;
			// An unregistered prefix maps to Unknown, which no case handles, so it reaches the
			// default and throws.
			var type = VariantTypeInfo.Lookup(value[0]);
			switch ((VariantTypeCode)type.TypeNum)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.StickyEmpty:
				case VariantTypeCode.Unset:
				case VariantTypeCode.FailedMatch:
					return Variant.Create((VariantTypeCode)type.TypeNum);
				case VariantTypeCode.Double:
					return Variant.Create(double.Parse(value.Substring(1)));
				case VariantTypeCode.Int32:
					return Variant.Create(int.Parse(value.Substring(1)));
			    case VariantTypeCode.Decimal:
			        return Variant.Create(decimal.Parse(value.Substring(1)));
				case VariantTypeCode.String:
					return Variant.Create(value.Substring(1));
				case VariantTypeCode.Boolean:
					// Only the second character counts: T or t is true, anything else false; a
					// bare B with no second character throws.
					char typeChar = value[1];
					return Variant.Create(typeChar == 'T' || typeChar == 't');
				case VariantTypeCode.Guid:
					return Variant.Create(Net35CompatibilityHelper.ParseGuid(value.Substring(1)));
				case VariantTypeCode.DateTime:
					return Variant.Create(DateTime.Parse(value.Substring(1)));
				case VariantTypeCode.ByteArray:
					return Variant.Create(Convert.FromBase64String(value.Substring(1)));
				case VariantTypeCode.ValueList:
					return Variant.Create(ConvertValueList(context, value.Substring(1)));
				default: throw new ArgumentOutOfRangeException();
			}
		}

		public Variant ConvertValue(UnusedType context , string value )
		{
			bool gotError = false;
			return ConvertValue(context , value , ref gotError  );
		}
	}
}
