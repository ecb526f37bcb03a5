/*
 * Pointers are eight bytes wide only in a 64-bit process.
 */
using System;

namespace Sollavo.Core
{
	public static class ProcessEx
	{
		public static bool Is64BitProcess()
		{
			return IntPtr.Size == 8;
		}
	}
}
