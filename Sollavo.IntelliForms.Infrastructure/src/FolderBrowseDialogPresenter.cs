/*
 * Lets the user pick a folder with the Windows Forms folder browser, starting at the given path
 * when one is supplied, and returns the chosen path or null.
 */
using System.ComponentModel.Composition;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IFolderBrowseDialogPresenter))]
  public class FolderBrowseDialogPresenter : IFolderBrowseDialogPresenter
  {
    public string? ShowDialog(string? selectedDataPath)
    {
      var dlg = new System.Windows.Forms.FolderBrowserDialog();
      // Null or empty input leaves the dialog at its own default start folder.
      if (selectedDataPath != null && !string.IsNullOrEmpty(selectedDataPath))
        dlg.SelectedPath = selectedDataPath;
      var result = dlg.ShowDialog();
      // Any result other than OK yields null.
      if (result != System.Windows.Forms.DialogResult.OK)
      {
        return null; // user cancel
      }
      return dlg.SelectedPath;
    }
  }
}
