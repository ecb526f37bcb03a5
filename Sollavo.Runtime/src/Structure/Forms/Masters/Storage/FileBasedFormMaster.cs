using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gibraltar.Agent;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Patch;
using Sollavo.Runtime.Structure.Forms.Static;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Raised when a file's contents do not match the expected master; LoadStaticCalcs logs it
    /// separately from other read failures.
    /// </summary>
    public class FileMismatchException : Exception
    {
        public FileMismatchException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A master backed by one file on disk. Patching can move Id, Descriptor and File to a newer
    /// version.
    /// </summary>
    public class FileBasedFormMaster : IStoredFormMaster
    {
        private bool _json;
        private readonly FileBasedFormMasterRepository _repo;

        public FormMasterId Id { get; private set; }
        public IFormMasterDescriptor Descriptor { get; private set; }
        public string File { get; private set; }
        public bool AllowUpdates { get; set; }

        public FileBasedFormMaster(
            string file,
            IFormMasterDescriptor descriptor,
            FileBasedFormMasterRepository repo,
            bool jsonPresentation = false)
        {
            File = file;
            Id = descriptor.Id;
            Descriptor = descriptor;
            AllowUpdates = true;
            _repo = repo;
            _json = jsonPresentation;
        }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        public IStaticCalcForm LoadStaticCalcs()
        {
            try
            {
                // Patches are applied before reading; any failure deletes the whole master by name
                // so it cannot be loaded half-patched.
                PatchIfNecessary();
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Masters", "Patch Application Failure", "Failed to apply patch to {0}".FormatWith(File));
                _repo.ObliterateMaster(Id.Name);
                throw new FileLoadException("Unable to patch file - form master deleted.", File, ex);
            }

            var reader = new StoredFormMasterReader(Id);
            
            IStaticCalcForm result = null;
            bool badFile = false;
            try
            {
                result = reader.ReadCalcs(File);
            }
            catch (FileMismatchException fme)
            {
                badFile = true;
                Log.Error(fme, "Masters", "File Mismatch Reading Static Calcs", fme.Message);
            }
            catch (Exception ex)
            {
                badFile = true;
                Log.Error(ex, "Masters", "Cannot Read Static Calcs", "Failed to read calcs from {0}".FormatWith(File));
            }

            // Both a thrown read error and a corrupt flag raised by the reader delete the master,
            // and the caller always gets an exception instead of a partial result.
            if (reader.IsCorrupt || badFile)
            {
                _repo.ObliterateMaster(Id.Name);
                throw new FileLoadException("Unable to load corrupt file - form master deleted.", File);
            }

            return result;
        }

        public void SaveStaticCalcs(IStaticCalcForm data, Action<IStaticCalcForm, IFormMasterDescriptor> updateFormMasterDescriptor = null)
        {
            // The update callback is never called here.
            var writer = new StoredFormMasterWriter(false);
            writer.Write(data, File);                
        }


        public IFormPresentation LoadFormPresentation()
        {
            // Patches are applied before the reader is built when the file does not exist yet, so
            // the reader sees the current Id and File.
            FileWasJustCreated();
            var reader = new StoredFormMasterReader(Id);
            // The callback lets the reader apply patches on demand when the file goes missing
            // later.
            return reader.ReadPresentation(File, FileWasJustCreated);        
        }

        public void SaveFormPresentation(IFormPresentation data, Action<IFormPresentation, IFormMasterDescriptor> updateFormMasterDescriptor = null)
        {
            var writer = new StoredFormMasterWriter(_json);
            writer.Write(data, File);
        }

        public void SaveFormulaContent(MemoryStream contentStream, MemoryStream supportStream)
        {
            var writer = new StoredFormMasterWriter(false);
            writer.Write(contentStream, supportStream, File);
        }

        public void ReadFormulaContent(out MemoryStream contentStream, out MemoryStream supportStream)
        {
            var reader = new StoredFormMasterReader(Id);
            reader.Read(out contentStream, out supportStream, File);
        }
        
        public void GenerateHashes()
        {
            var writer = new StoredFormMasterWriter(false);
            writer.GenerateHashes(File);
        }

        public IEnumerable<string> ValidateHashes()
        {
            var reader = new StoredFormMasterReader(Id);
            return reader.GetValidationFailures(File);
        }

        /// <summary>
        /// As a side effect it applies patches, which can change Id and File, when the file is
        /// missing.
        /// </summary>
        private bool FileWasJustCreated()
        {
            // If the file already exists, we don't need to go query the database for the patch info
            if (System.IO.File.Exists(File))
            {
                return false;
            }

            ApplyPatches();

            return true;
        }
        
        private bool PatchIfNecessary()
        {
            if (!NeedsPatching)
            {
                return false;
            }

            ApplyPatches();

            return true;
        }

        private void ApplyPatches()
        {
            IPatchApplicator patchApplicator = _repo.CreatePatchApplicator();
            patchApplicator.ApplyPatchesTo(Id);


            // Changes state only when the repository reports a different version, so a patch that
            // does not raise the version leaves File unchanged.
            if (AllowUpdates)
            {
                IFormMasterDescriptor newDescriptor = _repo.GetDescriptorByName(Id.Name);
                if (newDescriptor == null)
                {
                    return;
                }

                // we only want to update our state if there actually is a new version
                if (newDescriptor.Id.Version != Id.Version)
                {
                    Descriptor = newDescriptor;
                    Id = newDescriptor.Id;
                    File = _repo.GetLatestMasterFileName(Id);
                }
            }
        }

        public bool NeedsPatching
        {
            get
            {
                // A missing file always needs patching, even when AllowUpdates is false.
                bool exists = System.IO.File.Exists(File);

                // if the file doesn't exist, we must need patching
                if (!exists)
                {
                    return true;
                }

                // at this point we can't attempt an update
                if (exists && !AllowUpdates)
                {
                    return false;
                }

                // we either don't have a repo at all. lets not check for patches
                // or we don't have an id with a version number. we assume that means you want no patches.
                if (_repo == null 
                    || !Id.Version.HasValue)
                {
                    return false;
                }

                // find any patches that are available for us right now
                IEnumerable<PatchMasterId> availablePatches = _repo.GetPatchesByName(Id.Name);
                if (availablePatches.IsNullOrEmpty())
                {
                    return false;
                }

                // and see if we need to apply them
                int fromVersion = Id.Version.Value;
                // With an int? maximum, a null ToVersion makes the comparison false, so no
                // patching happens.
                int? toVersion = availablePatches.Max(x => x.ToVersion);

                return fromVersion < toVersion;
            }
        }
    }
}
