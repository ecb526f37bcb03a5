/*
 * Lets the user pick a printer and edit its print settings, then remembers the choice and a
 * per-printer PrintTicket in IPrintPreferences. Selecting a device rebuilds a working ticket from
 * saved settings, the device's own ticket or a blank one, then fills the paper lists from
 * System.Drawing printer settings and reads status, driver, port and comment from the matching
 * print queue. Paper sizes travel between the WPF ticket (1/96-inch units) and System.Drawing
 * PaperSize (hundredths of an inch) through two conversion helpers. The driver's properties dialog
 * edits the ticket through a DEVMODE buffer passed to winspool, and saving writes the ticket under
 * the device's UNC name and raises CloseRequest.
 */
using Prism.Commands;
using Sollavo.Core.Model;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Printing.Interop;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using PrinterSettings = System.Drawing.Printing.PrinterSettings;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// This class is a workaround for PrintDialog.PrintTicket. Here we are dealing with
    /// printer name and PrintTicket directly instead of PrintDialog. PrintQueue.GetPrintCapabilities
    /// does not give us page sizes for a non-approved printer. Also, DEVMODE is
    /// not exposed by PrintDialog. Thus, we call winspool.Drv directly here.
    /// </summary>
    public class ChangePrinterViewModel : INotifyPropertyChanged
    {
        #region variables

        private readonly IPrintPreferences _printPreferences;
        private readonly IQueueManager _queueManager;

        private IPrintDevice _selectedDevice;
        /// <summary>
        /// Working ticket for the selected device; it is replaced on every device change and by the
        /// properties dialog, edited by the orientation and paper size setters, and stored as is on
        /// save.
        /// </summary>
        private PrintTicket _printTicket;
        private PaperSource _selectedPaperSource;
        private PaperSize _selectedPaperSize;

        #endregion

        #region contructor
        /// <summary>
        /// Commands are created before LoadPrintDeviceSettings because selecting a device ends by
        /// calling ShowPropertiesCommand.RaiseCanExecuteChanged.
        /// </summary>
        public ChangePrinterViewModel(IPrintPreferences printPreferences, IQueueManager queueManager)
        {
            _printPreferences = printPreferences;
            _queueManager = queueManager;

            // The properties command is enabled only while IsSystemPrinter is true, that is, for
            // any device other than the virtual PDF printer.
            ShowPropertiesCommand = new DelegateCommand<object>((_) => ShowProperties(), (_) => IsSystemPrinter);
            NetworkPrinterCommand = new DelegateCommand<object>((_) => GetNetworkPrinter());

            // Empty lists give bindings non-null values until a device is selected.
            PaperSizes = Enumerable.Empty<PaperSize>();
            PaperSources = Enumerable.Empty<PaperSource>();

            LoadPrintDeviceSettings();
        }

        [DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImportAttribute("winspool.drv", SetLastError = true)]
        public static extern int ConnectToPrinterDlg(int hwnd, int flags);
        #endregion

        #region event
public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by SavePrintDeviceSettings after the settings are stored.
        /// </summary>
        public event EventHandler<EventArgs> CloseRequest;
        #endregion

        #region public property
        public DelegateCommand<object> ShowPropertiesCommand { get; private set; }
        public DelegateCommand<object> NetworkPrinterCommand { get; private set; }
        #endregion

        /// <summary>
        /// Returns a new dictionary copied from the preferences on each read, so changes to it are
        /// kept only once it is written back through SavePrinterSettings.
        /// </summary>
        private IDictionary<string, ChangePrinterSettings> PrinterSettings
        {
            get { return _printPreferences.ChangePrinterSettings.ToDictionary(d => d.Key, d => d.Value); }
        }

        public string LastSelectedPrinterName
        {
            get { return _printPreferences.LastSelectedPrinter; }
            set { _printPreferences.LastSelectedPrinter = value; }
        }

        public string LastSelectedPrinterDisplayName
        {
            get { return _printPreferences.LastSelectedPrinterDisplayName; }
            set { _printPreferences.LastSelectedPrinterDisplayName = value; }
        }

        public IEnumerable<IPrintDevice> PrintDevices
        {
            // Queries the queue manager on every read and returns a fresh list snapshot.
            get { return _queueManager.GetDevices().ToList(); }
        }

        public IPrintDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                // Assigning the same device again does nothing, so its ticket and lists are not
                // rebuilt.
                if (value == _selectedDevice) return;

                _selectedDevice = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(SelectedDevice));
                SelectedDeviceChanged();
            }
        }

        public IEnumerable<PaperSize> PaperSizes { get; private set; }
        public PaperSize SelectedPaperSize
        {
            get { return _selectedPaperSize; }
            set
            {
                // There is no equality check, so setting the same size again still rewrites the
                // ticket's PageMediaSize.
                _selectedPaperSize = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(SelectedPaperSize));
                if (_printTicket != null && value != null)
                {
                    _printTicket.PageMediaSize = GetPageMediaSize(_selectedPaperSize);
                }
            }
        }

        public IEnumerable<PaperSource> PaperSources { get; private set; }
        public PaperSource SelectedPaperSource
        {
            get { return _selectedPaperSource; }
            set
            {
                if (value == _selectedPaperSource) return;
                _selectedPaperSource = value;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(SelectedPaperSource));
            }
        }

        public string PrinterStatus { get; private set; }
        public string PrinterType { get; private set; }
        public string PrinterPort { get; private set; }
        public string PrinterComment { get; private set; }

        public bool IsLandscape
        {
            get { return !IsPortrait; }
            set { IsPortrait = !value; }
        }

        private bool _isPortrait = true;
        public bool IsPortrait
        {
            get { return _isPortrait; }
            set
            {
                if (value == _isPortrait) return;
                _isPortrait = value;
                // Expects _printTicket to exist; SelectedDeviceChanged sets it before assigning
                // this property.
                _printTicket.PageOrientation = _isPortrait ? PageOrientation.Portrait : PageOrientation.Landscape;
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(IsPortrait));
                ViewModelHelpers.Notify(PropertyChanged, this, nameof(IsLandscape));
            }
        }

        public bool IsSystemPrinter
        {
            get { return !SelectedDevice.IsVirtualPdfInternalPrinter(); }
        }

        private void ShowProperties()
        {
            // The queue is matched by comparing its FullName with the device's UNC name.
            var printQueue = _queueManager.GetQueues().FirstOrDefault(q => q.FullName == SelectedDevice.UNCName);

            if (printQueue == null) { return; }

            var printTicketConverter = new PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion);
            IntPtr hw = new WindowInteropHelper(Application.Current.GetCurrentActiveWindow()).Handle;
            // The current ticket is turned into a DEVMODE byte array so the driver dialog opens
            // with the present settings.
            var modelDm = printTicketConverter.ConvertPrintTicketToDevMode(_printTicket, BaseDevModeType.UserDefault);

            // The array is pinned so native code can read and write it at a fixed address until
            // the handle is freed.
            var handle = GCHandle.Alloc(modelDm, GCHandleType.Pinned);

            IntPtr ptr = handle.AddrOfPinnedObject();
            const int DM_IN_BUFFER = 8;
            const int DM_IN_PROMPT = 4;
            const int DM_OUT_BUFFER = 2;

            // Input and output point at the same buffer: DM_IN_BUFFER merges the current DEVMODE,
            // DM_IN_PROMPT shows the driver dialog and DM_OUT_BUFFER writes the user's choices
            // back into the same array.
            DocumentProperties(hw, IntPtr.Zero, printQueue.FullName, ptr, ptr, DM_IN_BUFFER | DM_IN_PROMPT | DM_OUT_BUFFER);

            // The edited DEVMODE becomes the new working ticket before the buffer is unpinned.
            _printTicket = printTicketConverter.ConvertDevModeToPrintTicket(modelDm);

            handle.Free();

            // Orientation and paper size are read back so the view shows what was chosen in the
            // driver dialog.
            IsPortrait = _printTicket.PageOrientation == PageOrientation.Portrait;
            SelectedPaperSize = GetPaperSize(_printTicket.PageMediaSize);
        }

        private static void GetNetworkPrinter()
        {
            IntPtr hw = new WindowInteropHelper(Application.Current.GetCurrentActiveWindow()).Handle;
            // Opens the system dialog for connecting to a network printer; the flags argument is
            // passed as zero.
            ConnectToPrinterDlg(hw.ToInt32(), 0);
        }

        /// <summary>
        /// save printer settings
        /// </summary>
        private void SavePrinterSettings(IDictionary<string, ChangePrinterSettings> settings)
        {
            _printPreferences.ChangePrinterSettings = settings;
        }

        public void SavePrintDeviceSettings()
        {
            if (SelectedDevice == null) { return; }

            LastSelectedPrinterName = SelectedDevice.UNCName;
            LastSelectedPrinterDisplayName = SelectedDevice.DisplayName;

            var settings = new ChangePrinterSettings() { PrintTicket = _printTicket };
            var printerSettings = PrinterSettings;
            // An entry already stored under the same UNC name is overwritten.
            printerSettings[SelectedDevice.UNCName] = settings;
            SavePrinterSettings(printerSettings);

            CloseRequest.RaiseEvent(this, EventArgs.Empty);
        }

        private void LoadPrintDeviceSettings()
        {
            // use last used printer when it exists. Otherwise, use the default printer or first one.
            IPrintDevice device = null;
            if (!string.IsNullOrEmpty(LastSelectedPrinterName) && !string.IsNullOrEmpty(LastSelectedPrinterDisplayName))
            {
                // A saved printer is reused only when both its UNC name and its display name still
                // match a current device.
                device = PrintDevices.FirstOrDefault(p => p.UNCName == LastSelectedPrinterName && p.DisplayName == LastSelectedPrinterDisplayName);
            }

            // Falls back to the default device, then to the first device; with no devices the
            // selection stays null and no ticket is built.
            SelectedDevice = device ?? _queueManager.GetDefaultDevice() ?? PrintDevices.FirstOrDefault();

            var printerSettings = PrinterSettings;

            // Runs after the device change has filled PaperSizes, so the saved ticket's media size
            // can be matched against that list.
            if (SelectedDevice != null && printerSettings.ContainsKey(SelectedDevice.UNCName))
            {
                var setting = printerSettings[SelectedDevice.UNCName];
                _printTicket = setting.PrintTicket?.Clone();
                IsPortrait = _printTicket.PageOrientation == PageOrientation.Portrait;
                SelectedPaperSize = GetPaperSize(_printTicket.PageMediaSize);
            }
        }

        private string GetPrinterStatus()
        {
            if (SelectedDevice == null) { return string.Empty; }

            var status = new StringBuilder();

            // Each non-None PrintQueueStatus flag set on the device adds its name, in enum value
            // order; for example Paused plus PaperOut gives "Paused. PaperOut. ".
            foreach (var printStatus in Enum.GetValues(typeof(PrintQueueStatus)).OfType<PrintQueueStatus>().Where(p => p != PrintQueueStatus.None && SelectedDevice.Status.HasFlag(p)))
            {
                status.Append(printStatus.ToString() + ". ");
            }

            var result = status.ToString();

            // No set flags means the printer is shown as "Ready".
            return string.IsNullOrEmpty(result) ? "Ready" : result;
        }

        private void SelectedDeviceChanged()
        {
            if (SelectedDevice == null) { return; }

            ChangePrinterSettings settings;
            // Ticket precedence: saved ticket for this UNC name (or a blank one if none was
            // stored), then the device's own ticket, then a blank ticket; clones keep edits away
            // from the stored and device copies.
            if (PrinterSettings.TryGetValue(_selectedDevice.UNCName, out settings))
            {
                _printTicket = settings.PrintTicket?.Clone() ?? new PrintTicket();
            }
            else if (_selectedDevice.Ticket != null)
            {
                _printTicket = _selectedDevice.Ticket.Clone();
            }
            else
            {
                _printTicket = new PrintTicket();
            }

            IsPortrait = _printTicket.PageOrientation == PageOrientation.Portrait;

            // The paper lists are filled before GetPaperSize runs, because it searches PaperSizes.
            SetPaperSizes();
            SetPaperSources();

            // The paper source always resets to the first source the printer reports.
            SelectedPaperSource = PaperSources.FirstOrDefault();
            SelectedPaperSize = GetPaperSize(_printTicket.PageMediaSize);

            PrinterStatus = GetPrinterStatus();
            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrinterStatus));

            var printQueue = _queueManager.GetQueues().FirstOrDefault(q => q.FullName == SelectedDevice.UNCName);

            // A device with no matching queue shows empty type, port and comment fields.
            if (printQueue == null)
            {
                PrinterType = string.Empty;
                PrinterPort = string.Empty;
                PrinterComment = string.Empty;
            }
            else
            {
                PrinterType = printQueue.QueueDriver.Name;
                PrinterPort = printQueue.QueuePort.Name;
                PrinterComment = printQueue.Comment;
            }

            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrinterType));
            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrinterPort));
            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PrinterComment));
            ViewModelHelpers.Notify(PropertyChanged, this, nameof(IsSystemPrinter));

            // Refreshes the enabled state of the properties command, which depends on
            // IsSystemPrinter.
            ShowPropertiesCommand.RaiseCanExecuteChanged();
        }

        private void SetPaperSources()
        {
            // The virtual PDF printer gets no paper sources.
            if (SelectedDevice.IsVirtualPdfInternalPrinter())
            {
                PaperSources = Enumerable.Empty<PaperSource>();
            }
            else
            {
                // System.Drawing PrinterSettings pointed at the device's UNC name supplies the
                // driver's paper sources.
                var printerSettings = new PrinterSettings();
                if (SelectedDevice != null)
                {
                    printerSettings.PrinterName = SelectedDevice.UNCName;
                }
                PaperSources = printerSettings.PaperSources.OfType<PaperSource>();
            }

            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PaperSources));
        }

        private void SetPaperSizes()
        {
            // The virtual PDF printer gets no paper sizes, so GetPaperSize returns null for it.
            if (SelectedDevice.IsVirtualPdfInternalPrinter())
            {
                PaperSizes = Enumerable.Empty<PaperSize>();
            }
            else
            {
                var printerSettings = new PrinterSettings();
                if (SelectedDevice != null)
                {
                    printerSettings.PrinterName = SelectedDevice.UNCName;
                }
                PaperSizes = printerSettings.PaperSizes.OfType<PaperSize>();
            }

            ViewModelHelpers.Notify(PropertyChanged, this, nameof(PaperSizes));
        }

        private PaperSize GetPaperSize(PageMediaSize pageMediaSize)
        {
            PaperSize result = null;
            if (pageMediaSize != null && pageMediaSize.Width != null && pageMediaSize.Height != null)
            {
                // Converts 1/96-inch units into the hundredths of an inch used by PaperSize;
                // Letter at 816 x 1056 gives 850 x 1100.
                var widthInInch = (int)Math.Round((pageMediaSize.Width.Value / 96d) * 100);
                var heightInInch = (int)Math.Round((pageMediaSize.Height.Value / 96d) * 100);

                result = PaperSizes.FirstOrDefault(p => p.Width == widthInInch && p.Height == heightInInch);
            }

            // Without an exact match it falls back to a size named "Letter", then to the first
            // size, and returns null when the list is empty.
            return result ?? PaperSizes.FirstOrDefault(p => p.PaperName == "Letter") ?? PaperSizes.FirstOrDefault();
        }

        private PageMediaSize GetPageMediaSize(PaperSize paperSize)
        {
            PageMediaSize result = null;
            if (paperSize != null && paperSize.Width > 0 && paperSize.Height > 0)
            {
                if (SelectedDevice != null && SelectedDevice.Capabilities != null)
                {
                    // Prefers the driver's own media size whose rounded size equals the chosen
                    // paper, so the ticket carries the capability entry rather than a bare size.
                    result =
                        SelectedDevice.Capabilities.PageMediaSizeCapability.FirstOrDefault(size =>
                        {
                            if (size.Width != null && size.Height != null)
                            {
                                var widthInInch = (int)Math.Round((size.Width.Value / 96d) * 100);
                                var heightInInch = (int)Math.Round((size.Height.Value / 96d) * 100);

                                return widthInInch == paperSize.Width && heightInInch == paperSize.Height;
                            }

                            return false;
                        });
                }

                if (result == null)
                {
                    // Otherwise builds a size from the paper dimensions; 850 x 1100 becomes 816 x
                    // 1056.
                    var width = paperSize.Width * 96d / 100;
                    var height = paperSize.Height * 96d / 100;
                    result = new PageMediaSize(width, height);
                }
            }
            else
            {
                // A null paper size or one without positive dimensions maps to North American
                // Letter.
                result = new PageMediaSize(PageMediaSizeName.NorthAmericaLetter);
            }

            return result;
        }
    }
}
