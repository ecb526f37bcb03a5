/*
 * Opens a save dialog for a profile export, remembers the chosen folder as a preference, and
 * returns a new writable file stream at the chosen path. The saved folder read at the start seeds
 * the dialog and is later compared with the new folder, so the preference is written only when the
 * folder changes.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
    [Export(typeof (IExportStreamResolver))]
    public class ExportStreamResolver : IExportStreamResolver
    {
        private const string ProfileExportExtension = "csv";
        private readonly IPreferenceRepository _preferenceRepository;

        [ImportingConstructor]
        public ExportStreamResolver(IPreferenceRepository preferenceRepository)
        {
            _preferenceRepository = preferenceRepository;
        }

        public Stream GetStream(string fileName)
        {
            // Null when no export folder has been saved yet, in which case the dialog starts in
            // the user's Personal folder.
            var lastSavePath = _preferenceRepository.GetValue<string>(ProfileImportsMetadataKeys.ExportProfileSavePathKey);

            var fileDialog = new SaveFileDialog
                {
                    Title = "Select File for Profile Export",
                    InitialDirectory = lastSavePath ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    RestoreDirectory = true,
                    FileName = fileName,
                    DefaultExt = ProfileExportExtension,
                    Filter = "(*.{0})|*.{0}".FormatWith(ProfileExportExtension)
                };

            // If the user cancels, throw this exception to halt out this action
            if (fileDialog.ShowDialog() == DialogResult.Cancel)
                throw new OperationCanceledException();

            var fullPath = fileDialog.FileName;

            var directory = Path.GetDirectoryName(fullPath);
            // For a chosen path of C:\Exports\a.csv the directory is C:\Exports; an unchanged
            // folder is not written back.
            if (directory != null && !directory.Equals(lastSavePath))
                _preferenceRepository.SetValue(ProfileImportsMetadataKeys.ExportProfileSavePathKey, directory);

            // FileMode.Create truncates an existing file of the same name, and the returned stream
            // belongs to the caller.
            return new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite);
        }
    }
}
