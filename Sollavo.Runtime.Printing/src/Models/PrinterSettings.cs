/*
 * Collects the user's print choices and turns them into a print ticket. Nullable choices left
 * unset read as off when the duplex, staple and collation values are derived.
 */
using System.Printing;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrinterSettings : IPrintSettings
    {
        public string Name { get; set; }

        public bool AnyFormRequiresDuplex { get; set; }

        public bool? PrintDuplex { get; set; }

        public bool? UseStaples { get; set; }

        public int? NumberOfCopies { get; set; }

        public bool? Collate { get; set; }

        public Duplexing DuplexType
        {
            get
            {
                // A form that requires duplex forces long-edge two-sided printing, even when
                // PrintDuplex is false or null.
                return PrintDuplex == true || AnyFormRequiresDuplex ? Duplexing.TwoSidedLongEdge : Duplexing.OneSided;
            }
        }

        public Stapling StapleType
        {
            get
            {
                // When stapling is not chosen the result is Unknown, not Stapling.None.
                return UseStaples == true ? Stapling.StapleTopLeft : Stapling.Unknown;
            }
        }

        public Collation CollationType
        {
            get
            {
                // Collation applies only to more than one copy. A null NumberOfCopies makes the
                // comparison false, so it yields Uncollated.
                return Collate == true && NumberOfCopies > 1 ? Collation.Collated : Collation.Uncollated;
            }
        }

        public bool DoCopiesAndCollationInSoftware { get; set; }

        public PrinterSettings()
        {
            Collate = true;
            DoCopiesAndCollationInSoftware = false;
        }

        /// <summary>
        /// DoCopiesAndCollationInSoftware is not written to the ticket. A null NumberOfCopies
        /// leaves CopyCount unset.
        /// </summary>
        public PrintTicket CreatePrintTicket()
        {
            return new PrintTicket
            {
                CopyCount = NumberOfCopies,
                Duplexing = DuplexType,
                Stapling = StapleType,
                Collation = CollationType
            };
        }
    }
}
