using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Security;
using System.Windows.Input;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;

namespace Sollavo.IntelliForms.Infrastructure
{
  /// <summary>
  /// "Select Another Location" of SafePathExecuter: the user picks another Saved Data Path in the
  /// folder dialog, starting at the selected one. A CD-ROM folder is refused as not valid and one
  /// that cannot be written as not available, and the user picks again. The folder picked joins the
  /// saved data paths and becomes the selected one; canceling the dialog changes nothing.
  /// </summary>
  [Export("ChangeDataPathCommand", typeof(ICommand))]
  public class ChangeDataPathCommand : ICommand
  {
    private readonly IPreferenceRepository _preferences;
    private readonly IFolderBrowseDialogPresenter _folderBrowseDialog;
    private readonly IDataLocationDialogPresenter _dataLocationDialog;
    private readonly IDataPathRepository _dataPaths;
    private readonly IPathAccessVerifier _pathAccessVerifier;

    [ImportingConstructor]
    public ChangeDataPathCommand(IPreferenceRepository preferences, IFolderBrowseDialogPresenter folderBrowseDialog,
      IDataLocationDialogPresenter dataLocationDialog, IDataPathRepository dataPaths, IPathAccessVerifier pathAccessVerifier)
    {
      _preferences = preferences;
      _folderBrowseDialog = folderBrowseDialog;
      _dataLocationDialog = dataLocationDialog;
      _dataPaths = dataPaths;
      _pathAccessVerifier = pathAccessVerifier;
    }

    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter)
    {
      var path = _preferences.GetValue(InfrastructureMetadataKeys.SelectedFormsPathKey);
      while ((path = _folderBrowseDialog.ShowDialog(path)) != null)
      {
        if (_pathAccessVerifier.IsCdRom(path))
        {
          _dataLocationDialog.ShowInvalidDialog();
          continue;
        }

        try
        {
          _pathAccessVerifier.Verify(path);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SecurityException ||
                                  e is ArgumentException || e is NotSupportedException)
        {
          _dataLocationDialog.ShowUnavailableDialog();
          continue;
        }

        _dataPaths.Store(path);
        _preferences.SetValue(InfrastructureMetadataKeys.SelectedFormsPathKey, path);
        return;
      }
    }
  }
}
