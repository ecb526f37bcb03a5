/*
 * Converts loosely typed values to decimal, trimmed string or DateTime, returning zero, an empty
 * string or DateTime.MinValue for null or unparseable input.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Storage;
using Sollavo.Core;

namespace Sollavo.Runtime.Structure.Forms.Common
{
	public partial class FormsetDescriptor : Sollavo.Core.Storage.DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
	{
		#region Utility Methods

		private decimal GetDecimal (object obj)
		{
			if (obj == null) return new decimal();
			if ((obj is decimal)) return (decimal)obj;
			decimal dec;
			// Other types go through ToString and current-culture parsing, so "12.5" gives 12.5
			// and "abc" gives 0.
			return (decimal.TryParse (obj.ToString (), out dec) ? dec : new decimal ());
		}

		private static string GetString (object value)
		{
			// Non-string values, even numbers, give an empty string.
			return value is string ? ((string)value).Trim () : string.Empty;
		}

		private DateTime GetDate (object obj)
		{
			if (obj == null) return DateTime.MinValue;
			if ((obj is DateTime)) return (DateTime)obj;
			DateTime time;
			// Unparseable text gives DateTime.MinValue.
			return (DateTime.TryParse (obj.ToString (), out time) ? time : DateTime.MinValue);
		}
		#endregion
	}
}
