/*
 * Describes a print configuration: nullable choices for duplex, stapling, copy count and
 * collation, read-only System.Printing enum forms of those choices, and a factory that produces a
 * PrintTicket.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using System.Printing;

    public interface IPrintSettings
    {
        string Name { get; set; }
        bool AnyFormRequiresDuplex { get; set; }
        bool? PrintDuplex { get; set; }
        bool? UseStaples { get; set; }
        int? NumberOfCopies { get; set; }
        bool? Collate { get; set; }

        Duplexing DuplexType { get; }
        Stapling StapleType { get; }
        Collation CollationType { get; }

        bool DoCopiesAndCollationInSoftware { get; set; }

        PrintTicket CreatePrintTicket();
    }
}
