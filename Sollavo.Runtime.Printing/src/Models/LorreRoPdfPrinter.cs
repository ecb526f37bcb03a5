/*
 * Describes the PDF print queue as a Printer that offers only one-sided printing and no stapling.
 * The remaining base flags are fixed, and the ticket, capabilities and queue status are passed
 * through from the caller.
 */
using System.Collections.Generic;
using System.Printing;

namespace Sollavo.Runtime.Printing.Models
{
    public class LorreRoPdfPrinter : Printer
    {
        public const string LorreRoPrinterName = "LORRERO PDF Print";
        public const string ConfigFilePrefix = "BRASARENNextGen_";

        // ReSharper disable once TooManyArguments
        public LorreRoPdfPrinter(string uncName, string name, string displayName, 
                                string desc, PrintTicket ticket, PrintCapabilities capabilities, 
                                PrintQueueStatus printerStatus)
            : base(uncName, name, displayName, false, false, 
                    desc, new List<Duplexing> { Duplexing.OneSided },
                    new List<Stapling> { Stapling.None}, 
                    ticket, capabilities, printerStatus,
                    true, false)
        {
        }
    }
}
