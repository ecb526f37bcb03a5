/*
 * Shows a folder browser that starts from a data path and returns a path string.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IFolderBrowseDialogPresenter
    {
        string ShowDialog(string selectedDataPath);
    }
}
