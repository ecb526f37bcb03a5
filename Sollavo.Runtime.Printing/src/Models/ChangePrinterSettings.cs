using System.Printing;
using System.IO;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Concrete class that serializes print ticket state to an in place
    /// version of the print ticket without being down the road of filling
    /// the various properties from the relevant clutter of print ticket
    /// properties exposed by PrintTicket.
    /// </summary>
    [System.Serializable]
    public class ChangePrinterSettings
    {
        /// <summary>
        /// Holds the serialized ticket; version 2 means this buffer is valid, and version 1 still
        /// uses the obsolete fields.
        /// </summary>
        private byte[] _printTicketData;
        private int _version;

        public int Version
        {
            get { return _version; }
        }

        [System.Obsolete]
        public PageSizeFeatures PaperSizeFeatures { get; set; }
        [System.Obsolete]
        public bool IsPortrait { get; set; }
        [System.Obsolete]
        public OutputColor? OutputColor { get; set; }

        public PrintTicket PrintTicket
        {
            get
            {
                // Older saved settings have no ticket bytes, so the ticket is rebuilt from the
                // obsolete colour and orientation fields. Calling the setter also raises the
                // version to 2.
                if (_version < 2 || _printTicketData == null)
                {
                    var jobTicket = new PrintTicket
                                    {
                                        OutputColor = OutputColor,
                                        PageOrientation = IsPortrait ? PageOrientation.Portrait : PageOrientation.Landscape
                                    };

                    PrintTicket = jobTicket;
                }
                // Each get returns a fresh PrintTicket, so editing the result does not change the
                // stored settings until it is assigned back.
                using (MemoryStream ms = new MemoryStream(_printTicketData))
                {
                    return new PrintTicket(ms);
                }
            }
            set
            {
                using (var ms = new MemoryStream())
                {
                    // A null value throws here.
                    value.SaveTo(ms);
                    ms.Position = 0;
                    _printTicketData = new byte[ms.Length];
                    // A single Read is enough because the whole ticket is already held in memory.
                    ms.Read(_printTicketData, 0, _printTicketData.Length);
                    _version = 2;
                }
            }
        }
        
        public ChangePrinterSettings()
        {
            _version = 1;
            _printTicketData = null;
        }
    }
}
