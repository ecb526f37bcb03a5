/*
 * Turns a storage path into data summaries whose ids are relative to a root and use forward
 * slashes. A folder that holds only numerically named files and no subfolders is reported as one
 * versioned entry. Other folders are walked recursively and their files are listed one by one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;

namespace Sollavo.Core.Data.Accessor
{
	public static class FileUtils
	{
		public static bool IsNumericFileName(string file)
		{
			return FileNameToInt(file).HasValue;
		}

		/// <summary>
		/// Only the last path segment is parsed, so 'data/items/12' yields 12 and 'readme' yields
		/// null.
		/// </summary>
		public static int? FileNameToInt(string file)
		{
			var fileName = Path.GetFileName(file);
			if (int.TryParse(fileName, out var number))
				return number;

			return null;
		}

		public static IEnumerable<DataSummary> ListSummaries(string rootPath, string path)
		{
			string directory;
			string pattern;
			// An existing directory lists all of its children; otherwise the last segment works as
			// a name prefix, so 'users/jo' matches entries starting with 'jo' inside 'users'.
			if (DirectoryEx.SafeExists(path))
			{
				directory = path;
				pattern = "*";
			}
			else
			{
				if (File.Exists(path))
				{
					// Substring(rootPath.Length + 1) strips the root and its separator: with root
					// 'C:\data' and path 'C:\data\a\b', the id is 'a/b'.
					return new[] { new DataSummary(path.Substring(rootPath.Length + 1).Replace("\\", "/"), false) };
				}

				directory = Path.GetDirectoryName(path);
				pattern = Path.GetFileName(path) + "*";
			}

			if (directory == null || !DirectoryEx.SafeExists(directory))
			{
				return Enumerable.Empty<DataSummary>();
			}

			var folderSummaries = Directory.EnumerateDirectories(directory, pattern)
				.SelectMany(f => ListFolderSummaries(rootPath, f));
			var fileSummaries = Directory.EnumerateFiles(directory, pattern)
				.Select(f => new DataSummary(f.Substring(rootPath.Length + 1).Replace("\\", "/"), false));
			return folderSummaries.Concat(fileSummaries);
		}

		private static IEnumerable<DataSummary> ListFolderSummaries(string rootPath, string folderPath)
		{
			var subDirs = Directory.EnumerateDirectories(folderPath).ToList();
			var files = Directory.EnumerateFiles(folderPath).ToList();

			// An empty folder fails files.Any(), so it yields nothing rather than a versioned
			// entry.
			if (!subDirs.Any() && files.Any() && files.All(IsNumericFileName))
			{
				// has only version files and no subdirectories
				yield return new DataSummary(folderPath.Substring(rootPath.Length + 1).Replace("\\", "/"), true);
				yield break;
			}

			foreach (var d in subDirs.SelectMany(f => ListFolderSummaries(rootPath, f)))
				yield return d;

			foreach (
				var f in
				files.Select(
					f => new DataSummary(f.Substring(rootPath.Length + 1).Replace("\\", "/"), false)))
			{
				yield return f;
			}
		}
	}
}
