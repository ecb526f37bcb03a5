/*
 * Event payload passed to IProgress reporters, pairing a download event with the item it concerns,
 * or with null for batch events.
 */
using System;

namespace Sollavo.Runtime.Download
{
    public class DownloadEventArgs : EventArgs
    {
        public DownloadEvent Event;
        public DownloadItem Item;

        public DownloadEventArgs(DownloadEvent downloadEvent, DownloadItem downloadItem)
        {
            Event = downloadEvent;
            Item = downloadItem;
        }
    }
}
