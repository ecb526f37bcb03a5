/*
 * Holds a static method taking an exception and a policy name and returning a bool.
 */
using System;

namespace VelvoBex.Framework
{
	public class Exceptions
	{
		public static bool HandleException(Exception ex, string policy)
		{
			return true;
		}
	}
}
