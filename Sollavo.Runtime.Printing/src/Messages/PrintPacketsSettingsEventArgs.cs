/*
 * Event arguments holding one flag that reports whether settings exist.
 */
namespace Sollavo.Runtime.Printing.Messages
{
    public class PrintPacketsSettingsEventArgs : System.EventArgs
    {
        public bool HasSettings { get; set; }
    }
}
