/*
 * Printer contract extending IPrintLayout with duplex and staple capability, several names, the
 * System.Printing ticket and capabilities, supported duplex and staple lists, and a queue status
 * whose changes are announced through StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Printing;

namespace Sollavo.Runtime.Printing.Models
{
    public interface IPrintDevice : IPrintLayout
    {
        bool CanDuplex { get; }
        bool CanStaple { get; }

        string Name { get; }
        string UNCName { get; }
        string DisplayName { get; }
        string Description { get; }

        PrintTicket Ticket { get; set; }
        PrintCapabilities Capabilities { get; }

        IList<Duplexing> SupportedDuplexes { get; }
        IList<Stapling> SupportedStaples { get; }

        PrintQueueStatus Status { get; set; }
        bool SupportsMultipleCopies { get; }
        event EventHandler<EventArgs> StatusChanged;
    }
}
