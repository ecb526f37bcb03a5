/*
 * Opens a file or address with its associated application and turns launch failures into dialogs
 * for the user. It is declared in System.Diagnostics, so it is in scope wherever that namespace is
 * imported.
 */
using System.ComponentModel;
using Sollavo.Core.Diagnostics;
using Sollavo.UI.Wpf.UI;

namespace System.Diagnostics
{
  public class ProcessHelper
  {
    /// <summary>
    /// Returns null when launching fails with a Win32Exception, while other exceptions propagate;
    /// with shell execute, Process.Start may also return null when it starts no new process.
    /// </summary>
    public static Process? Start(string fileName)
    {
      Process? process = null;
      try
      {
        process = Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
      }
      catch (Win32Exception ex)
      {
        // A name ending in .pdf gets the PDF reader wording, and anything else gets the browser
        // wording.
        bool isPdfFile = fileName.EndsWithIgnoreCase(".pdf");
        // Native error 1155 is treated as "no associated application" and is not logged.
        // Every other error is logged.
        if (ex.NativeErrorCode != 1155)
        {
          if (isPdfFile)
            SimpleMessage.ShowDialog(null, "PDF Reader Error", "There was an error launching the PDF reader.", SollavoDialogIcons.Exclamation);
          else
            SimpleMessage.ShowDialog(null, "Browser Open Error", "There was an error launching the browser.", SollavoDialogIcons.Exclamation);

          var logger = LogFactory.GetCurrentClassLogger();
          logger.WarnException($"Failed to start process: {fileName}", ex);
        }
        else
        {
          if (isPdfFile)
            SimpleMessage.ShowDialog(null, "No PDF Reader", "There is no associated PDF reader installed on this computer.", SollavoDialogIcons.Exclamation);
          else
            SimpleMessage.ShowDialog(null, "Browser Error", "There is no associated browser installed on this computer.", SollavoDialogIcons.Exclamation);
        }
      }

      return process;
    }
  }
}
