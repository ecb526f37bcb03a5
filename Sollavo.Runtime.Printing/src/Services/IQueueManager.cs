/*
 * Finds print devices by uncName, with or without a display name. It also lists devices and
 * System.Printing queues, gives the default device, and applies change settings keyed by string;
 * it is disposable.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Collections.Generic;
    using System.Printing;

    using Sollavo.Runtime.Printing.Models;

    public interface IQueueManager : IDisposable
    {
        IPrintDevice GetDevice(string uncName);
        IPrintDevice GetDevice(string uncName, string displayName);

        IEnumerable<IPrintDevice> GetDevices();
        IPrintDevice GetDefaultDevice();
        IEnumerable<PrintQueue> GetQueues();

        void UpdateDeviceSettings(Dictionary<string, ChangePrinterSettings> settings);
    }
}
