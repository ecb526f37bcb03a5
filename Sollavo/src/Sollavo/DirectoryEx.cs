using System;
using System.IO;

namespace Sollavo
{
	/// <summary>
	/// Directory helpers that do not throw.
	/// </summary>
	public static class DirectoryEx
	{
		/// <summary>
		/// Directory.Exists, except that a bad or inaccessible path reports false instead of
		/// throwing.
		/// </summary>
		public static bool SafeExists(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
				return false;

			try
			{
				return Directory.Exists(path);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
			{
				return false;
			}
		}
	}
}
