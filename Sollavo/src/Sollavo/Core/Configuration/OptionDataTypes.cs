/*
 * Lists the value types an option can hold, numbered explicitly from zero.
 */
using System;

namespace SOLLAVO.Core.Configuration
{
	public enum OptionDataTypes
	{
		String = 0,
		Int = 1,
		Decimal = 2,
		Boolean = 3,
		DateTime = 4,
	}
}
