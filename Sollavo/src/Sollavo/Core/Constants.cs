/*
 * Shared timeout for regular expressions, such as NameSuggestor's prefix stripping.
 */
using System;

namespace Sollavo.Core
{
	public static class Constants
	{
		public static readonly TimeSpan RegexTimeout =
				TimeSpan.FromSeconds(2.0d);
	}
}
