/*
 * Backs the patch applicator with masters and patches held on a server, reached through an
 * IDataAccessor at paths from WebBasedFormMasterRepository. The master to patch is always read
 * from the Latest path; an Original master is copied there first when no usable Latest one exists.
 * Every read is loaded fully into a MemoryStream. The result is buffered in memory and uploaded
 * when its stream is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Data.Accessor;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;


namespace Sollavo.Runtime.Structure.Forms.Patch
{
	public class WebBasedPatchApplicator : PatchApplicatorBase
	{
		private readonly WebBasedFormMasterRepository _repo;
		private readonly IDataAccessor _accessor;

		public WebBasedPatchApplicator(WebBasedFormMasterRepository repo, IDataAccessor accessor)
		{
			_repo = repo;
			_accessor = accessor;
		}

		protected override FormMasterId GetBestVersionOfMaster(FormMasterId desiredId)
		{
			// An Original master is used only when no Latest one qualifies, and it is copied to
			// the Latest path because GetFmzStream reads only from there. A failed load or save
			// returns null, so no patching happens.
			var bestId = GetBestVersion(MasterType.Latest, desiredId);
			if (bestId == null || bestId.Version == 0)
			{
				bestId = GetBestVersion(MasterType.Original, desiredId);
				if (bestId != null)
				{
					// transfer original to latest
					var serverPath = _repo.GetServerPath(bestId, MasterType.Original);
					var origData = _accessor.Load<UnversionedBinaryData>(serverPath);
					if (origData == null)
					{
						return null;
					}
					var newData = new UnversionedBinaryData(_repo.GetServerPath(bestId, MasterType.Latest), origData.Bytes);
					if (!_accessor.Save(newData))
					{
						return null;
					}
				}
			}
			return bestId;
		}

		private FormMasterId GetBestVersion(MasterType type, FormMasterId desiredId)
		{
			// Picks the highest stored version not above the desired one, or the highest of all
			// when the desired version is 0. With 2, 5 and 8 stored, 6 picks 5 and 0 picks 8.
			var desiredVersion = (int)desiredId.Version;
			// Only stored masters count, not the versions their patches would reach, since the
			// chosen master is read and patched from. A null period counts as 0, as in GetPatchIds.
			var versions = _repo.GetMasterIds(type, false).Where(x => x.Name.EqualsIgnoreCase(desiredId.Name) && x.Year == desiredId.Year && (x.Period ?? 0) == (desiredId.Period ?? 0));
			var bestId = FormMasterId.Default;
			foreach (var version in versions)
			{
				if (version.Version > bestId.Version &&
					(version.Version <= desiredVersion || desiredVersion == 0))
				{
					bestId = version;
				}
			}
			if (bestId.Version == 0)
			{
				return null;
			}
			return bestId;
		}

		protected override IEnumerable<PatchMasterId> GetPatchIds(FormMasterId desiredId)
		{
			return _repo.GetPatchesByName(desiredId.Name).Where(x => x.Year == desiredId.Year && x.Period == (desiredId.Period ?? 0));
		}

		protected override Stream GetPatchStream(PatchMasterId patchId)
		{
			var serverPath = _repo.GetServerPath(patchId);
			return GetStream(serverPath);
		}

		protected override Stream GetFmzStream(FormMasterId id)
		{
			var serverPath = _repo.GetServerPath(id, MasterType.Latest);
			return GetStream(serverPath);
		}

		private Stream GetStream(string serverPath)
		{
			// Returns null when the accessor has nothing at the path.
			var localData = _accessor.Load<UnversionedBinaryData>(serverPath);
			if (localData == null)
			{
				return null;
			}
			return new MemoryStream(localData.Bytes);
		}

		protected override Stream GetResultStream(FormMasterId id)
		{
			return new CloseAwareStream(_repo.GetServerPath(id, MasterType.Latest), _accessor);
		}

		/// <summary>
		/// Disposing calls Close, which uploads the buffered bytes to the Latest path. A failed
		/// save throws FileMismatchException out of Close before the buffer is released.
		/// </summary>
		private class CloseAwareStream : MemoryStream
		{
			private string _serverPath;
			private IDataAccessor _accessor;

			public CloseAwareStream(string serverPath, IDataAccessor accessor)
			{
				_serverPath = serverPath;
				_accessor = accessor;
			}

			private void UploadToServer()
			{
				var data = new UnversionedBinaryData(_serverPath, this.GetBytes());
				if (!_accessor.Save(data))
				{
					throw new FileMismatchException("Failed to save patched master ({0}) back to server".FormatWith(_serverPath));
				}
			}

			public override void Close()
			{
				UploadToServer();
				base.Close();
			}
		}
	}
}
