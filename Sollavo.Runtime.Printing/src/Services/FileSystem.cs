/*
 * Thin wrapper over the file system and the save dialog: checks whether a file exists and asks the
 * user for a PDF save path.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.IO;
    using System.Windows;
    using Microsoft.Win32;
    using Runtime.Windows;

    public class FileSystem : IFileSystem
    {
        public bool FileExists(string file)
        {
            return File.Exists(file);
        }

        public string GetPdfFileName(string defaultFileName)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "PDF files (*.pdf)|*.pdf",
                DefaultExt = ".pdf",
                FileName = defaultFileName
            };

            // The dialog is owned by the current active window; when the dialog result is false,
            // an empty string is returned instead of a path.
            if (saveFileDialog.ShowDialog(Application.Current.GetCurrentActiveWindow()).Value == false)
            {
                return string.Empty;
            }
            else
            {
                return saveFileDialog.FileName;
            }
        }
    }
}
