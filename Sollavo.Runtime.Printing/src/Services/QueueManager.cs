/*
 * Discovers printers from the local print server's local and connected queues and exposes them as
 * IPrintDevice objects that callers look up by UNC name. The constructor starts a background
 * thread that fills a concurrent bag with a virtual PDF device plus one device per readable queue,
 * using its own PrintServer. Meanwhile, callers read snapshots of whatever has been added so far.
 * DeviceFromQueue turns a queue into a device with a default ticket and queried capabilities, and
 * logs each failing queue name only once. The default device is looked up on demand and added to
 * the bag if the background pass has not produced it yet.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Threading;
using Gibraltar.Agent;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.Services
{
    /// <summary>
    /// QueueManager
    /// </summary>
    public class QueueManager : IQueueManager, IDisposable
    {
        #region Declarations

        /// <summary>
        /// Queue kinds enumerated by both GetQueues and the background pass.
        /// </summary>
        private readonly EnumeratedPrintQueueTypes[] _flags =
        {
            EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections
        };

        /// <summary>
        /// Null when creating the server failed, in which case GetQueues returns an empty sequence.
        /// </summary>
        private readonly PrintServer _printServer;
        /// <summary>
        /// Concurrent because the background thread adds devices while callers enumerate them or
        /// add the default device.
        /// </summary>
        private readonly ConcurrentBag<IPrintDevice> _printDevices;
        private bool _disposed;
        /// <summary>
        /// Queue names already logged by LogError, so repeated failures of one queue produce a
        /// single log entry.
        /// </summary>
        private readonly List<string> _loggedQueueErrors;

        #endregion

        #region Constructor

        public QueueManager()
        {
            _printServer = GetPrintServer();
            _printDevices = new ConcurrentBag<IPrintDevice>();
            _disposed = false;
            _loggedQueueErrors = new List<string>();

            // Runs on a background thread so a slow spooler neither blocks construction nor keeps
            // the process alive; until it finishes, GetDevices can return a partial list.
            var updateDeviceListTask = new Thread(UpdatePrintDevicesTask) { IsBackground = true, Name = $"{nameof(QueueManager)} - {nameof(UpdatePrintDevicesTask)}" };
            updateDeviceListTask.Start();
        }

        ~QueueManager()
        {
            // The finalizer path passes false, so the managed PrintServer is not touched here.
            Dispose(false);
        }

        #endregion

        #region IPrintManager Methods

        /// <summary>
        /// Gets a printer device matching UNCName
        /// </summary>
        /// <param name="uncName"></param>
        /// <returns>IPrintDevice</returns>
        public IPrintDevice GetDevice(string uncName)
        {
            // Exact string match over a snapshot; returns null when nothing matches, including
            // before the background pass has reached that queue.
            return GetDevices().FirstOrDefault(d => d.UNCName == uncName);
        }

        /// <summary>
        /// Gets a printer device matching UNCName and DisplayName
        /// </summary>
        /// <param name="uncName"></param>
        /// <param name="displayName"></param>
        /// <returns>IPrintDevice</returns>
        public IPrintDevice GetDevice(string uncName, string displayName)
        {
            return GetDevices().FirstOrDefault(p => p.UNCName == uncName && p.DisplayName == displayName);
        }

        /// <summary>
        /// Gets the list of printer devices.
        /// </summary>
        /// <returns>IEnumerable of IPrintDevice</returns>
        public IEnumerable<IPrintDevice> GetDevices()
        {
            // ToArray takes a snapshot, so callers can enumerate it while the background thread
            // keeps adding.
            return _printDevices.ToArray();
        }

        /// <summary>
        /// Gets the default printer device.
        /// </summary>
        /// <returns>IPrintDevice</returns>
        public IPrintDevice GetDefaultDevice()
        {
            // Null when the spooler call throws.
            var defaultQueue = GetDefaultQueue();

            if (defaultQueue != default)
            {
                // Matches the queue's FullName against UNCName, which DeviceFromQueue fills from
                // the same FullName.
                var defaultDevice = GetDevice(defaultQueue.FullName);

                if (defaultDevice == null)
                {
                    // Builds the device directly when the background pass has not added it yet; if
                    // the queue cannot be read, this is null and the method falls through to
                    // return null.
                    var device = DeviceFromQueue(defaultQueue);

                    if (device != null)
                    {
                        _printDevices.Add(device);
                        return device;
                    }
                }

                return defaultDevice;
            }

            return null;
        }

        /// <summary>
        /// Gets the list of print queues.
        /// </summary>
        /// <returns>IEnumerable of PrintQueue.</returns>
        public IEnumerable<PrintQueue> GetQueues()
        {
            if (_printServer == null)
            {
                return Enumerable.Empty<PrintQueue>();
            }

            try
            {
                // Local and connected queues; on failure, this logs and then retries with local
                // queues only.
                return _printServer.GetPrintQueues(_flags);
            }
            catch (Exception ex)
            {
                Log.VerboseDetail(LogWriteMode.Queued, string.Empty, "Print", "Printer device", ex.Message);
                return _printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local });
            }
        }

        /// <summary>
        /// Update device settings.
        /// </summary>
        /// <param name="settings"></param>
        public void UpdateDeviceSettings(Dictionary<string, ChangePrinterSettings> settings)
        {
            foreach (var device in GetDevices())
            {
                // Keys are UNC names; devices without an entry keep their current ticket.
                if (settings.ContainsKey(device.UNCName))
                {
                    // Orientation and media size are then forced on the assigned ticket, whatever
                    // the incoming ticket held.
                    device.Ticket = settings[device.UNCName].PrintTicket;

                    device.Ticket.PageOrientation = PageOrientation.Portrait; // Required to be set for CutePDF and scanSoft

                    device.Ticket.PageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter); // Required to be set for CutePDF
                }
            }
        }

        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops; only the explicit Dispose path releases
        /// the server.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _printServer?.Dispose();
            }

            _disposed = true;
        }

        #endregion

        #region Private Methods

        private PrintQueue GetDefaultQueue()
        {
            PrintQueue defaultQueue = null;

            try
            {
                defaultQueue = LocalPrintServer.GetDefaultPrintQueue();
            }
            catch (Exception ex)
            {
                Log.VerboseDetail(LogWriteMode.Queued, string.Empty, "Print", "Printer device", ex.Message);
            }

            return defaultQueue;
        }

        private void UpdatePrintDevicesTask()
        {
            // Added first, so the virtual PDF device is present even when no print server can be
            // created.
            _printDevices.Add(new VirtualPdfPrinter());

            var currentServer = GetPrintServer(); // for this delegate we never want to use the printer server that the main thread is using - it doesn't handle threading between system objects nicely - so don't use the _printServer member here

            if (currentServer == null)
            {
                return;
            }

            using (currentServer)
            {
                // SelectMany is lazy, so DeviceFromQueue runs inside the foreach while both the
                // server and the queue collection are still open; queues that fail yield nothing
                // instead of stopping the loop.
                using (var queues = currentServer.GetPrintQueues(_flags))
                {
                    var devices = queues.SelectMany(DevicesFromQueue);

                    foreach (var device in devices)
                    {
                        _printDevices.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing, so construction and the background pass both survive a
        /// missing spooler.
        /// </summary>
        private static PrintServer GetPrintServer()
        {
            try
            {
                return new PrintServer();
            }
            catch (Exception ex)
            {
                Log.VerboseDetail(LogWriteMode.Queued, string.Empty, "Print", "Printer Server", ex.Message);
                return null;
            }
        }

        private IEnumerable<IPrintDevice> DevicesFromQueue(PrintQueue queue)
        {
            var device = DeviceFromQueue(queue);
            // Wraps the single result in a sequence so SelectMany can drop queues that failed.
            return device == null ? Enumerable.Empty<IPrintDevice>() : new List<IPrintDevice> { device };
        }

        /// <summary>
        /// Lets the AccessViolationException catch below receive corrupted-state exceptions raised
        /// inside the print subsystem on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private IPrintDevice DeviceFromQueue(PrintQueue queue)
        {
            var supportsDuplexing = false;
            var supportsStapling = false;

            if (queue == null)
            {
                return null;
            }

            // Declared outside the try so the catch blocks can log it; it stays null if reading
            // FullName itself throws.
            string name = null;

            try
            {
                name = queue.FullName;

                // Default print ticket
                var ticket = new PrintTicket
                {
                    Collation = Collation.Uncollated,
                    CopyCount = 1,
                    Duplexing = Duplexing.OneSided,
                    OutputColor = OutputColor.Color,
                    PageMediaSize = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter),
                    PageOrientation = PageOrientation.Portrait,
                    PageResolution = new PageResolution(600, 600),
                    PagesPerSheet = 1
                };

                // Capabilities are not queried on XP SP3, so there the device gets null
                // capabilities and both support flags stay false.
                var capabilities = IsWindowsXpsp3() ? null : queue.GetPrintCapabilities(ticket);

                if (capabilities != null)
                {
                    // Duplexing counts as supported when either two-sided mode is offered.
                    if (capabilities.DuplexingCapability.Contains(Duplexing.TwoSidedLongEdge) ||
                        capabilities.DuplexingCapability.Contains(Duplexing.TwoSidedShortEdge))
                    {
                        supportsDuplexing = true;
                    }

                    if (capabilities.StaplingCapability.Count >= 0 &&
                        capabilities.StaplingCapability.Contains(Stapling.StapleTopLeft))
                    {
                        supportsStapling = true;
                    }
                }

                // Queues whose name contains this text get the dedicated PDF device type with a
                // fixed display name instead of a generic Printer.
                if (queue.Name.ContainsIgnoreCase("LORRERO PDF Print"))
                {
                    return new LorreRoPdfPrinter(
                        queue.FullName,
                        queue.Name,
                        "LORRERO PDF Print",
                        queue.Description,
                        ticket,
                        capabilities,
                        queue.QueueStatus);
                }
                else
                {
                    // The display name is the queue's short name; the support flags come from the
                    // capabilities and from the name-based rules below.
                    return new Printer(
                        queue.FullName,
                        queue.Name,
                        queue.Name,
                        supportsDuplexing,
                        supportsStapling,
                        queue.Description,
                        capabilities?.DuplexingCapability,
                        capabilities?.StaplingCapability,
                        ticket,
                        capabilities,
                        queue.QueueStatus,
                        SupportsMixedPageOrientation(queue.Name),
                        SupportsMultipleCopies(queue.Name));

                }
            }
            catch (PrintQueueException printQueueEx)
            {
                LogError(name, printQueueEx);
            }
            catch (PrintSystemException printSystemEx)
            {
                LogError(name, printSystemEx);
            }
            catch (AccessViolationException accessViolationEx)
            {
                LogError(name, accessViolationEx);
            }
            catch (Exception ex)
            {
                LogError(name, ex);
            }

            // Reached only when one of the catches above ran.
            return null;
        }

        /// <summary>
        /// Null names are skipped, so failures that happen before FullName was read are not logged.
        /// </summary>
        void LogError(string queueName, Exception ex)
        {

            if (queueName != null && !_loggedQueueErrors.Contains(queueName))
            {
                _loggedQueueErrors.Add(queueName);

                Log.VerboseDetail(LogWriteMode.Queued,String.Empty, "Print", nameof(DeviceFromQueue),
                    "Failed to read the queue properties for {0} with the following error message: {1}{2}Exception type: {3}{4}Exception stack: {5}",
                    queueName,
                    ex.Message,
                    Environment.NewLine,
                    ex.GetType(),
                    Environment.NewLine,
                    ex.StackTrace);
            }
        }

        /// <summary>
        /// True only for names that avoid the two excluded PDF queues and either exactly match one
        /// of two known writer names or contain PDF; for example, "Office PDF" gives true and
        /// "Floor Laser" gives false.
        /// </summary>
        private static bool SupportsMixedPageOrientation(string queueName)
        {
            return !queueName.ContainsIgnoreCase("Bullzip PDF Printer") &&
                    !queueName.ContainsIgnoreCase("Lacerte Tax PDF") &&
                    (queueName.Equals("LORRERO PDF Print") ||
                    queueName.Equals("Microsoft XPS Document Writer") ||
                    queueName.ContainsIgnoreCase("PDF"));
        }

        /// <summary>
        /// Uses exact, case-sensitive comparisons: a listed name gives false, and anything else
        /// gives true, including a listed name with different casing.
        /// </summary>
        private static bool SupportsMultipleCopies(string queueName)
        {
            return !queueName.Equals("LORRERO PDF Print") &&
                    !queueName.Equals("Microsoft XPS Document Writer") &&
                    !queueName.Equals("CutePDF Writer") &&
                    !queueName.Equals("Bullzip PDF Printer") &&
                    !queueName.Equals("Adobe PDF") &&
                    !queueName.Equals("DocuCom PDF Driver") &&
                    !queueName.Equals("ScanSoft PDF Create!");
        }

        /// <summary>
        /// Determines whether the user is using Win32 XP with SP3.
        /// </summary>
        /// <returns>True if is Win32 XP Service Pack 3.</returns>
        private static bool IsWindowsXpsp3()
        {
            var os = Environment.OSVersion;
            return IsSp3(os) && IsWindowsXp(os);
        }

        private static bool IsWindowsXp(OperatingSystem os)
        {
            // Checks for the NT platform, major version 5 and a nonzero minor version.
            return os.Platform == PlatformID.Win32NT && 
                    os.Version.Major == 5 && // XP
                    os.Version.Minor != 0;
        }

        private static bool IsSp3(OperatingSystem os)
        {
            // Exact string comparison against the reported service pack text.
            return os.ServicePack == "Service Pack 3";
        }

        #endregion
    }
}
