/*
 * Derives names for a year's legacy install. The database file name is prefix plus year plus
 * extension. The default install folder is under Program Files (x86), falling back to Program
 * Files, and holds a Database subfolder. An install is valid when that subfolder exists and
 * contains the year's database file.
 */
using System;
using System.IO;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	/// <summary>
	/// Paths and file names for a given year's legacy install, for example year 2015 gives
	/// BRASAREN2015.mdb in the Database folder.
	/// </summary>
	public class LegacyLocation
	{
		private readonly int _year;

		private const string DatabaseFolder = @"Database";
		private const string DatabasePrefix = "BRASAREN";
		private const string DatabaseExt = ".mdb";

		/// <summary>
		/// Public and mutable; it names the install folder, while DatabasePrefix, a separate
		/// constant, names the database file.
		/// </summary>
		public static string Product = "BRASAREN";

		public LegacyLocation(int year)
		{
			_year = year;
		}

		public string DatabaseName
		{
			get { return DatabasePrefix + _year + DatabaseExt; }
		}

        private static string DefaultRoot
        {
            get
            {
                var root = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                // Falls back to Program Files when the x86 folder path comes back empty.
                if (root.IsEmpty())
                {
                    root = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }

                return root;
            }
        }

		public DirectoryInfo DefaultInstall()
		{
			return new DirectoryInfo(Path.Combine(DefaultRoot, Product + _year));
		}

		public DirectoryInfo DefaultDatabase()
		{
			return new DirectoryInfo(Path.Combine(DefaultInstall().FullName, DatabaseFolder));
		}

		public DirectoryInfo GetDatabaseFolder(string install)
		{
			return new DirectoryInfo(Path.Combine(install, DatabaseFolder));
		}

		public bool IsValidInstall(DirectoryInfo location)
		{
			// Checks the Database subfolder under the given install, not the install folder
			// itself.
			return IsValidDatabase(new DirectoryInfo(Path.Combine(location.FullName, DatabaseFolder)));
		}

		public bool IsValidDatabase(DirectoryInfo location)
		{
			if (!location.Exists)
			{
				return false;
			}
			// Builds the same name as DatabaseName.
			var fileInfo = new FileInfo(Path.Combine(location.FullName, DatabasePrefix + _year + DatabaseExt));
			if (!fileInfo.Exists)
			{
				return false;
			}
			return true;
		}
	}
}
