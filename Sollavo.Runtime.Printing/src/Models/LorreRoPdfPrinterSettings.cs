/*
 * Print settings for the PDF printer. They copy the name and copy count from optional defaults,
 * keep duplexing and stapling off, and build a ticket that always requests 24-bit true color
 * through LorreRoPdfPrintTicket.
 */
using System.Printing;

namespace Sollavo.Runtime.Printing.Models
{
    public class LorreRoPdfPrinterSettings : IPrintSettings
    {
        private readonly PrintTicket _defaultPrintTicket;

        public LorreRoPdfPrinterSettings(IPrintSettings defaultSettings, PrintTicket defaultPrintTicket)
        {
            _defaultPrintTicket = defaultPrintTicket;

            // With null defaults, Name and NumberOfCopies stay null.
            if (defaultSettings != null)
            {
                Name = defaultSettings.Name;
                NumberOfCopies = defaultSettings.NumberOfCopies;
                
            }
            Collate = true;
            DoCopiesAndCollationInSoftware = false;
        }

        public string Name { get; set; }

        public int? NumberOfCopies { get; set; }

        public bool AnyFormRequiresDuplex { get; set; }

        /// <summary>
        /// Assignments are ignored and reads always return false; UseStaples works the same way.
        /// </summary>
        public bool? PrintDuplex
        {
            // ReSharper disable once ValueParameterNotUsed
            set { }
            get { return false; }
        }

        public bool? Collate { get; set; }

        public bool? UseStaples
        // ReSharper disable once ValueParameterNotUsed
        { set { } get { return false; } }

        public Duplexing DuplexType
        {
            get { return Duplexing.OneSided; }
        }

        public Stapling StapleType
        {
            get { return Stapling.None; }
        }

        public Collation CollationType
        {
            // A null Collate counts as uncollated.
            get { return Collate == true ? Collation.Collated : Collation.Uncollated;  }
        }

        public bool DoCopiesAndCollationInSoftware { get; set; }

        /// <summary>
        /// Serializes the default ticket, or a new one when none was given, and loads it into
        /// LorreRoPdfPrintTicket. It then sets true color and overwrites copy count, duplexing,
        /// stapling and collation on the inner ticket. Saving sets PageOutputColor to 24, or adds
        /// that feature if it is absent, and the result is parsed into a new PrintTicket.
        /// </summary>
        public PrintTicket CreatePrintTicket()
        {
            // Since we may need to override the color setting we convert it to a custom print ticket
            return new PrintTicket(new LorreRoPdfPrintTicket(_defaultPrintTicket != null ? _defaultPrintTicket.GetXmlStream() : new PrintTicket().GetXmlStream())
                                   {
                                       UseTrueColor = true, 
                                       CommonFeatures =
                                           {
                                               CopyCount = NumberOfCopies, 
                                               Duplexing = DuplexType, 
                                               Stapling = StapleType, 
                                               Collation = CollationType
                                           }
                                   }.GetXmlStream());
        }
    }
}
