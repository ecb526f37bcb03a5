/*
 * Holds the settings that locate one year's legacy database and record how it is opened, and is
 * shared with the reader that updates it. Changing Root to a different folder sets Reset, so the
 * next copy-local open makes a fresh copy.
 */
using System.Data.OleDb;
using System.IO;
using Gibraltar.Agent;
using Sollavo.Core;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public class LegacyDbContext
	{
		#region Constructors 
		public LegacyDbContext(DirectoryInfo root, int year, DirectoryInfo copyLocalRoot)
		{
			Root = root;
			Year = year;
			CopyLocalRoot = copyLocalRoot;
			// Reset starts true, so the first copy-local open always copies the database.
			Reset = true;
			AccessMode = LegacyDbAccessMode.ReadOnly;
		}
		#endregion

		#region Properties 
		public DirectoryInfo Root
		{
			get { return _root; }
			set
			{
				// Folders are compared by FullName, and a null on either side always counts as a
				// change.
				if (_root == null || value == null || _root.FullName != value.FullName)
				{
					_root = value;
					Reset = true;
				}
			}
		}
		#endregion

		#region Fields
		private DirectoryInfo _root;
		public DirectoryInfo CopyLocalRoot;
		public int Year;
		public bool Reset;
		public LegacyDbAccessMode AccessMode;
		#endregion
	}
}
