/*
 * Turns an exception from an import or export into a titled message box. The wording depends on
 * the exception type: disk errors, FileHelpers conversion errors with their position and field, or
 * a generic retry message.
 */
using System;
using System.IO;
using System.Windows;

using FileHelpers;

namespace Sollavo.UI.Wpf.UI
{
    public class ImportExportErrorDisplay
    {
        public static void ShowErrorMessage(Window owner, string processTitle, string processType, Exception exception)
        {
            string caption;
            string message;
            // processTitle must not be null, since ToLower is called on it before any branch.
            string processTitleLower = processTitle.ToLower();

            if (exception is IOException)
            {
                caption = processType + " " + processTitle + " Disk Error";
                message = "An error occured while attempting to " + processTitleLower +
                          " one or more files. Check to make sure the selected drive is not full and you have the required permissions to access this location.";
            }
            else if (exception is ConvertException)
            {
                caption = processType + " " + processTitle + " Error";
                int lineNumber = ((ConvertException)exception).LineNumber + 1;
                // Appending "ing" to the lowered title forms the verb, so a title of Import gives
                // "importing".
                message = "An error occured while attempting to " + processTitleLower +
                          " the file at line " + lineNumber + ", character " +
                          ((ConvertException)exception).ColumnNumber + ". Please correct the error and try " + processTitleLower +
                          "ing the file again.\r\n\r\nField: " + ((ConvertException)exception).FieldName + "\r\nError importing rate.";
            }
            else
            {
                caption = processType + " " + processTitle + " Error";
                message = "An error occured while attempting to " + processTitleLower +
                          " one or more files. Please try to " + processTitle.ToLower() + " the files again.";
            }

            UI.SimpleMessage.ShowDialog(owner, caption, message, SollavoDialogIcons.Exclamation, MessageBoxButton.OK);
        }
    }
}
