/*
 * Loads a stored form master from a server path through a data accessor, and brings it up to date
 * with repository patches before reading its static calcs. Each load makes a new
 * StoredFormMasterReader keyed by Id and gives it a fresh in-memory stream of the bytes fetched
 * from _serverPath. LoadStaticCalcs patches first. A failed patch or a corrupt read makes the
 * repository obliterate the master by name and then raises FileLoadException. Applying patches can
 * move Id, Descriptor and _serverPath to a newer version, so later loads read from that path.
 */
using Gibraltar.Agent;
using Sollavo.Core;
using Sollavo.Core.Data.Accessor;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Patch;
using Sollavo.Runtime.Structure.Forms.Static;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public partial class WebBasedFormMaster : IStoredFormMaster
    {
        private readonly IDataAccessor _accessor;
        /// <summary>
        /// Not readonly, because ApplyPatches points it at the latest master's path when the
        /// version changes.
        /// </summary>
        private string _serverPath;
        private readonly WebBasedFormMasterRepository _repo;

        public WebBasedFormMaster(string serverPath, IFormMasterDescriptor descriptor, IDataAccessor accessor, WebBasedFormMasterRepository repo)
        {
            _serverPath = serverPath;
            Id = descriptor.Id;

            _accessor = accessor;
            _repo = repo;

            // Updates are on by default, so NeedsPatching compares patch versions and ApplyPatches
            // may adopt a newer descriptor.
            AllowUpdates = true;
        }

        public FormMasterId Id { get; private set; }

        public IFormMasterDescriptor Descriptor { get; private set; }

        public bool AllowUpdates { get; set; }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        public IStaticCalcForm LoadStaticCalcs()
        {
            try
            {
                // Patching runs before reading so the calcs come from the patched master. Any
                // failure deletes the master and is rethrown as a FileLoadException that carries
                // the server path.
                PatchIfNecessary();
            }
            catch (Exception exc)
            {
                Log.Warning(exc, "Masters", "Patch Application Failure", "Failed to apply patch to {0}".FormatWith(Id));
                _repo.ObliterateMaster(Id.Name);
                throw new FileLoadException("Unable to patch file - form master deleted.", _serverPath, exc);
            }

            var reader = new StoredFormMasterReader(Id);
            var corrupt = false;
            IStaticCalcForm result = null;

            try
            {
                // GetStream fetches the bytes again, so a path moved by patching is read here.
                result = reader.ReadCalcs(GetStream());
            }
            catch (FileMismatchException exc)
            {
                corrupt = true;
                Log.Error(exc, "Masters", "File Mismatch Reading Static Calcs", exc.Message);
            }
            catch (Exception exc)
            {
                corrupt = true;
                Log.Error(exc, "Masters", "Cannot Read Static Calcs", "Failed to read calcs from {0}".FormatWith(_serverPath));
            }

            // A thrown read error or the reader's own corrupt flag both delete the master, and in
            // either case no result is returned.
            if (reader.IsCorrupt || corrupt)
            {
                _repo.ObliterateMaster(Id.Name);
                throw new FileLoadException("Unable to load corrupt file - form master deleted.", _serverPath);
            }

            return result;
        }

        public IFormPresentation LoadFormPresentation()
        {
            var reader = new StoredFormMasterReader(Id);
            // GetStream is passed as a delegate so the reader can open more fresh streams over the
            // same stored bytes.
            return reader.ReadPresentation(GetStream(), GetStream);
        }

        public void ReadFormulaContent(out MemoryStream contentStream, out MemoryStream supportStream)
        {
            var reader = new StoredFormMasterReader(Id);
            reader.Read(out contentStream, out supportStream, GetStream());
        }

        public IEnumerable<string> ValidateHashes()
        {
            using (var stream = GetStream())
            {
                var reader = new StoredFormMasterReader(Id);
                return reader.GetValidationFailures(stream);
            }
        }

        private byte[] GetBytes()
        {
            // Yields null when the accessor returns no data, and GetStream then returns null too.
            var data = _accessor.Load<UnversionedBinaryData>(_serverPath);
            return data?.Bytes;
        }

        private Stream GetStream()
        {
            var bytes = GetBytes();
            // Each call wraps the loaded bytes in a new MemoryStream, so callers get independent
            // read positions.
            return bytes != null ? new MemoryStream(bytes) : null;
        }

        private bool PatchIfNecessary()
        {
            if (!NeedsPatching)
                return false;

            ApplyPatches();
            return true;
        }

        public bool NeedsPatching
        {
            get
            {
                // Returns true when the repository has no Latest master for this Id. Otherwise it
                // returns false if updates are off, the version is missing or there are no patches
                // under this name. Else it compares the form version with the highest patch
                // ToVersion. For example, version 3 with patches to 2 and 5 gives 3 < 5, which is
                // true.
                var matches = _repo.MasterExists(Id, MasterType.Latest);
                if (!matches)
                    return true;

                if (matches && !AllowUpdates)
                    return false;

                if (_repo == null || Id.Version == null)
                    return false;

                var patches = _repo.GetPatchesByName(Id.Name);
                if (patches.IsNullOrEmpty())
                    return false;

                var formVersion = Id.Version.Value;
                var latestPatch = patches.Max(x => x.ToVersion);

                return formVersion < latestPatch;
            }
        }

        private void ApplyPatches()
        {
            var applicator = _repo.CreatePatchApplicator();
            applicator.ApplyPatchesTo(Id);

            if(AllowUpdates)
            {
                var descriptor = _repo.GetDescriptorByName(Id.Name);
                if(descriptor != null)
                {
                    // Only a different version swaps in the descriptor, Id and path, and an equal
                    // version leaves the state as it is.
                    if(descriptor.Id.Version != Id.Version)
                    {
                        Descriptor = descriptor;
                        Id = descriptor.Id;
                        _serverPath = _repo.GetServerPath(Id, MasterType.Latest);
                    }
                }
            }
        }
    }
}
