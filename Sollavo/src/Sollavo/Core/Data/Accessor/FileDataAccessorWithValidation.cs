using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Sollavo.Core.Data.Accessor
{
	/// <summary>
	/// Keeps an MD5 checksum per saved file and flushes them to a "Hashes" file under the root on a
	/// timer; Dispose stops the timer and writes any pending checksums.
	/// </summary>
	public class FileDataAccessorWithValidation : FileDataAccessor, IDisposable
	{
		public string HashFileName
		{
			get { return _hashFile; }
		}

		private readonly string _hashFile;
		private readonly Dictionary<string, string> _hashes;

		private readonly Timer _saveTimer;

		private bool _hasChanges;

		/// <summary>
		/// Keys are compared after turning '/' into '\' and lowercasing, so differently written
		/// paths to one file share an entry.
		/// </summary>
		private static string NormalizeFileName(string fileName)
		{
			return fileName.Replace('/', '\\').ToLower();
		}

		private string GetHash(string fileName)
		{
			fileName = NormalizeFileName(fileName);
			lock (_hashes)
			{
				string hash;
				if (_hashes.TryGetValue(fileName, out hash))
					return hash;
			}

			return null;
		}

		public FileDataAccessorWithValidation(string root)
			: this(root, TimeSpan.FromSeconds(5))
		{
		}

		public FileDataAccessorWithValidation(string root, TimeSpan refreshFileTimeout)
			: base(root)
		{
			_hashFile = Path.Combine(root, "Hashes");
			_hashes = new Dictionary<string, string>();
			// Each line is "path;hash"; lines that do not split into two parts or name a missing
			// file are dropped.
			var lines = File.Exists(_hashFile) ? File.ReadAllLines(_hashFile) : new string[0];
			var items = 
				from line in lines 
				let parts = line.Split(';')
				where parts.Length == 2 && File.Exists(parts[0])
				select parts;

			foreach (var parts in items)
			{
				// Keys from the file are stored as read, not normalized.
				_hashes[parts[0]] = parts[1];
			}

			// Dropping any line marks the set as changed so the next timer tick rewrites the file
			// without it.
			_hasChanges = !(_hashes.Count == lines.Length);
			_saveTimer = new Timer(state => SaveHashes(), null, refreshFileTimeout, refreshFileTimeout);
		}

		/// <summary>
		/// Writes the checksums to the hash file when any changed since the last write.
		/// </summary>
		private void SaveHashes()
		{
			lock (_hashes)
			{
				if (!_hasChanges)
					return;

				File.WriteAllLines(_hashFile, _hashes.Select(pair => pair.Key + ";" + pair.Value));
				_hasChanges = false;
			}
		}

		protected override byte[] LoadFile(string fileName)
		{
			var bytes = base.LoadFile(fileName);

			string hash = HashGenerator.GetHash(bytes);

			// make sure the file hash matches
			// otherwise return null/not found result
			var knownHash = GetHash(fileName);
			if (knownHash != hash)
				return null;

			return bytes;
		}

		protected override void Save(string filePath, byte[] data)
		{
			lock (_hashes)
			{
				// The checksum is recorded before the write, so a read in between sees a mismatch
				// and gets null.
				_hashes[NormalizeFileName(filePath)] = HashGenerator.GetHash(data);
				_hasChanges = true;
			}
			base.Save(filePath, data);
		}

		protected override void DeleteFile(string path)
		{
			base.DeleteFile(path);
			lock (_hashes)
			{
				_hasChanges |= _hashes.Remove(NormalizeFileName(path));
			}
		}

		protected override void DeleteDir(string path)
		{
			// File names are collected before deletion, since they cannot be listed afterwards.
			var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
			base.DeleteDir(path);
			lock (_hashes)
			{
				foreach (var file in files)
				{
					_hasChanges |= _hashes.Remove(NormalizeFileName(file));
				}
			}
		}

		public void Dispose()
		{
			_saveTimer.Dispose();
			SaveHashes();
		}
	}
}
