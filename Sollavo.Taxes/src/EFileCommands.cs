using System.Windows.Input;
using Prism.Commands;

namespace Sollavo.Taxes
{
    /// <summary>
    /// Container for DelegateCommands related to EFiles
    /// </summary>
    public static class EFileCommands
    {
        /// <summary>
        /// Key name for obtaining the singleton instance of EFileCommands.
        /// </summary>
        public const string Name = "EFileCommands";

        /// <summary>
        /// Every command here is null until assigned. A binding made before assignment gets no
        /// command.
        /// </summary>
        public static ICommand CreateEFiles { get; set; }

        public static ICommand AttachPDF { get; set; }

        public static ICommand ShowAckHistory { get; set; }

        public static ICommand SynchronizeEFilesCommand { get; set; }

        public static ICommand DisplayRejectErrors { get; set; }

        public static ICommand DisplayEfileActions { get; set; }

        public static ICommand CreateEfileHelpCommand { get; set; }
    }
}
