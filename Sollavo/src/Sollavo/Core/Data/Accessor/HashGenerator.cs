/*
 * Computes MD5 digests of a file, a stream or a byte array and returns them Base64-encoded; the
 * file variant returns null when opening or reading fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Sollavo.Core.Data.Accessor
{
	public static class HashGenerator
	{
		public static string GeFiletHash(string filePath)
		{
			try
			{
				using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					return GetHash(fs);
				}
			}
			catch (Exception)
			{
				// probably empty file
				return null;
			}
		}

		public static string GetHash(byte[] data)
		{
			return Convert.ToBase64String(MD5.Create().ComputeHash(data));
		}

		public static string GetHash(Stream stream)
		{
			return Convert.ToBase64String(MD5.Create().ComputeHash(stream));
		}
	}
}
