/*
 * Shows the warning messages for a rejected data location and is exported through MEF as the
 * IDataLocationDialogPresenter implementation.
 */
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using System.ComponentModel.Composition;

namespace Sollavo.IntelliForms.Infrastructure
{
  [Export(typeof(IDataLocationDialogPresenter))]
  public class DataLocationDialogPresenter : IDataLocationDialogPresenter
  {
    /// <summary>
    /// Used when the chosen location cannot be reached now; the box offers only OK, and its result
    /// is ignored.
    /// </summary>
    public void ShowUnavailableDialog()
    {
      SimpleMessageBox.Show("Selected data location is not available at this time.\nPlease select a different location.",
                            "Data Location Not Available", SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
    }

    /// <summary>
    /// Used when the chosen Saved Data Path is rejected as invalid rather than as unreachable.
    /// </summary>
    public void ShowInvalidDialog()
    {
      SimpleMessageBox.Show("The selected Saved Data Path is not valid." +
                            "\nPlease select a different Data Path.", "Data Location Not Valid",
                            SimpleMessageBox.SimpleMessageBoxButtons.OK, SimpleMessageBox.SimpleMessageBoxIcon.Warning);
    }
  }
}
