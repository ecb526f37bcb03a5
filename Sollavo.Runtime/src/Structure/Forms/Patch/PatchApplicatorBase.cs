/*
 * Brings a stored form master up to a requested version by replaying zipped patches over it.
 * ApplyPatchesTo takes a lock and runs DoApplyPatches. DoApplyPatches takes the best stored master
 * from the subclass, orders the usable patches on a stack, and loads the master and each patch
 * into maps of entry name to bytes. FormPatcher applies each patch map to the master map, and the
 * final map is zipped into the subclass's result stream. Subclasses supply every id and stream
 * through the abstract members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Document;
using Sollavo.Core.IO;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;


namespace Sollavo.Runtime.Structure.Forms.Patch
{
	public abstract class PatchApplicatorBase : IPatchApplicator
	{
		protected abstract FormMasterId GetBestVersionOfMaster(FormMasterId desiredId);
		protected abstract IEnumerable<PatchMasterId> GetPatchIds(FormMasterId desiredId);
		protected abstract Stream GetPatchStream(PatchMasterId patchId);
		protected abstract Stream GetFmzStream(FormMasterId id);
		protected abstract Stream GetResultStream(FormMasterId id);

		public ILog Log { get; set; }

		public void ApplyPatchesTo(int year, string masterName, int period)
		{
			ApplyPatchesTo(FormMasterId.Create(year, masterName, period, 0));
		}

		public void ApplyPatchesTo(FormMasterId id)
		{
			// Log may be left unset by the caller, so it is defaulted before the lock path and
			// DoApplyPatches use it.
			if (Log == null)
			{
				Log = LogFactory.Create(LogTypes.Trace);
			}
			// A null lock is taken to mean another patch run on this name is active, and the call
			// returns without doing any work.
			using (var lockObject = GetMutex(id))
			{
				if (lockObject == null)
				{
					Log.Trace("Master '{0}' is already undergoing patch application.".FormatWith(id));
					return;
				}
				try
				{
					DoApplyPatches(id);
				}
				catch (Exception ex)
				{
					Log.ErrorException(ex.Message, ex);
					lockObject.Dispose();
					throw;
				}
			}
		}

		private void DoApplyPatches(FormMasterId desiredId)
		{
			var year = desiredId.Year;
			var masterName = desiredId.Name;
			// A missing version reads as 0, which lifts the upper bound on both the master chosen
			// and the patches kept.
			var period = desiredId.Period ?? 0;
			var clientId = desiredId.Version ?? 0;
			var existingId = GetBestVersionOfMaster(FormMasterId.Create(year, masterName, period, clientId));
			if (existingId == null)
			{
				Log.Error("No patchable version of '{0}' found".FormatWith(desiredId));
				return;
			}
			var patches = GetPatchStack(desiredId, existingId);
			if (patches.IsEmpty())
			{
				Log.Trace("No patches to apply to '{0}'".FormatWith(desiredId));
				return;
			}
			// The top patch has the lowest FromVersion, so if it is not the stored version no
			// chain can start: stored version 3 with patches only from 4 onward stops here.
			var peek = patches.Peek();
			var existingVersion = peek.FromVersion;
			if (existingVersion != existingId.Version)
			{
				Log.Trace("Patching {0} is not possible - first available patch is {1}".FormatWith(existingId, peek));
				return;
			}
			var patcher = new FormPatcher();
			Dictionary<string, byte[]> fileData;
			using (var inputStream = GetFmzStream(FormMasterId.Create(year, masterName, period, existingId.Version.Value)))
			{
				fileData = LoadZipFile(inputStream);
			}
			var wasModified = false;
			// Pops come lowest FromVersion first, and widest jump first among equal FromVersions.
			// A patch starting below the current version was jumped over and is skipped; one
			// starting above it leaves a gap and aborts. Stored 3 with 3_6, 3_4, 4_5, 6_7: 3_6
			// applies, 3_4 and 4_5 are skipped, 6_7 applies, ending at 7.
			while (patches.Any())
			{
				var patch = patches.Pop();
				if (patch.FromVersion != existingVersion)
				{
					if (patch.FromVersion > existingVersion)
					{
						var message = "Missing patch {0}:{1}".FormatWith(desiredId.ToString(), patch.FromVersion);
						Log.Warn(message);
						throw new FileMismatchException(message);
					}
				}
				else
				{
					Dictionary<string, byte[]> hunkData;
					using (var patchStream = GetPatchStream(patch))
					{
						hunkData = LoadZipFile(patchStream);
					}
					if (patcher.ApplyPatch(ref fileData, hunkData))
					{
						existingVersion = patch.ToVersion;
						wasModified = true;
					}
					else
					{
						var message = "Application of patch '{0}' failed".FormatWith(patch);
						Log.Warn(message);
						throw new FileMismatchException(message);
					}
				}
			}
			// The result is saved under the version actually reached, which can be below the
			// desired one; nothing is saved if no patch applied.
			if (wasModified)
			{
				var patchedId = FormMasterId.Create(year, masterName, period, existingVersion); ;
				using (var outStream = GetResultStream(patchedId))
				{
					var saved = SaveZipFile(outStream, fileData, desiredId.ToString());
					if (saved && outStream is AtomicFileStream)
					{
						(outStream as AtomicFileStream).Complete();
					}
				}
			}
		}

		/// <summary>
		/// Errors are logged and reported as false rather than thrown; the caller here completes the
		/// result only on true.
		/// </summary>
		private bool SaveZipFile(Stream stream, Dictionary<string, byte[]> fileData, string sourceName)
		{
			// CommitUpdate reads these entry streams, so they stay open until the zip is disposed,
			// and the finally block closes them even when writing throws.
			var streamCache = new HashSet<MemoryStream>();
			try
			{
				using (var zipStream = ZipFile.Create(stream))
				{
					zipStream.BeginUpdate();
					foreach (var pair in fileData)
					{
						var mem = new MemoryStream(pair.Value);
						zipStream.Add(new StreamDataSource(mem), pair.Key);
						streamCache.Add(mem);
					}
					zipStream.CommitUpdate();
				}
			}
			catch (Exception e)
			{
				Log.Error("Apply Patch: Patch for '{0}' failed with exception.  Aborting.\r\n{1}".FormatWith(sourceName, e.ToString()));
				return false;
			}
			finally
			{
				streamCache.ForEach(s => s.Close());
			}
			return true;
		}

		/// <summary>
		/// Directory entries are dropped; a repeated entry name makes Dictionary.Add throw.
		/// </summary>
		private static Dictionary<string, byte[]> LoadZipFile(Stream stream)
		{
			var fileData = new Dictionary<string, byte[]>();
			using (var unzippedFile = new ZipFile(stream))
			{
				unzippedFile.Cast<ZipEntry>().Where(item => !item.IsDirectory)
				.ForEach(item =>
				{
					using (var itemStream = unzippedFile.GetInputStream(item))
					using (var mem = new MemoryStream())
					{
						itemStream.CopyTo(mem);
						fileData.Add(item.Name, mem.ToArray());
					}
				}
				);
			}
			return fileData;
		}

		private IDisposable GetMutex(FormMasterId id)
		{
			// The key is the form name only, so all years and periods of one form share this lock.
			return LockingService.Current.AcquireLock(id.Name + "_Patching", "Patching");
		}

		/// <summary>
		/// Keeps patches that start at or after the stored version and end at or below the desired
		/// version, with no upper bound when the desired version is 0. Stored 3 and desired 6 keeps
		/// 3_4 and 4_6 but drops 2_3 and 5_7.
		/// </summary>
		private Stack<PatchMasterId> GetPatchStack(FormMasterId desiredId, FormMasterId existingId)
		{
			var patches = new List<PatchMasterId>();
			foreach (var patch in GetPatchIds(desiredId))
			{
				if (patch.FromVersion >= existingId.Version.Value &&
					(patch.ToVersion <= (desiredId.Version ?? 0) ||
						(desiredId.Version ?? 0) == 0))
				{
					patches.Add(patch);
				}
			}
			return StackPatches(patches);
		}

		/// <summary>
		/// The Stack constructor pushes in enumeration order, so reversing puts the first sorted
		/// patch on top for the first Pop.
		/// </summary>
		private static Stack<PatchMasterId> StackPatches(List<PatchMasterId> patches)
		{
			return new Stack<PatchMasterId>(patches
				.OrderBy(x => x.FromVersion).ThenByDescending(x => x.ToVersion)
				.Reverse());
		}
	}
}
