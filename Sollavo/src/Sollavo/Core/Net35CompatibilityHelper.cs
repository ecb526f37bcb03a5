/*
 * Thin wrappers that forward GUID parsing unchanged to Guid.Parse and Guid.TryParse.
 */
using System;
using System.Runtime.CompilerServices;

namespace Sollavo.Core
{
	public static class Net35CompatibilityHelper
	{
		public static Guid ParseGuid(string guidString)
		{
			return Guid.Parse(guidString);
		}

		public static bool TryParseGuid(string guidString, out Guid guid)
		{
			return Guid.TryParse(guidString, out guid);
		}
	}
}
