/*
 * SYSTEMINFO turns one argument into a number, truncates it, and uses it to pick one fact about
 * the operating system, screen, memory, processor or default printer. When the parent form set's
 * "FakeSystemInfo" variable is true, most selectors return placeholders instead. Call checks the
 * argument count and converts the argument, and only then hands the selector to Implementation.
 * Operating system facts come straight from Environment.OSVersion. Hardware facts go through the
 * nested InformationQuery, which runs one WMI query per group the first time a value from that
 * group is read.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// SYSTEMINFO takes one numeric selector from 1 to 18; anything else, including a fraction
    /// truncated outside that range, is an invalid value.
    /// </summary>
    [FunctionMetadata(501)]
    public class RuntimeFunctionSysteminfo : IRuntimeFunction
    {
        #region Fields

        /// <summary>
        /// One cache per function instance, so every later call on the same instance reuses the
        /// values read first; no flag is ever reset.
        /// </summary>
        private readonly InformationQuery _query = new InformationQuery();

        #endregion

        #region IRuntimeFunction Members

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool hasErrors = false;
            // Zero arguments, or two or more, record an error event; with zero arguments the
            // selector defaults to 0 and no conversion runs.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function SYSTEMINFO");
                hasErrors = true;
            }
            // Conversion still runs after an argument-count error so every problem is flagged
            // before the single error return.
            double argIndex = arguments.NumArguments > 0 ? (double)context.ResolveAndConvertToDouble(arguments.Arg0, ref hasErrors) : 0.0;
            if (hasErrors)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            // Implementation is public and takes an already converted selector, so calling it
            // directly skips the argument checks above.
            return Implementation(context, argIndex);
        }

        #endregion

        #region Implementation

        public Variant Implementation(IRuntimeFunctionContext context, double argIndex)
        {
            //如果FakeSystemInfo变量为真，返回1或者FakeValue
            bool isFake = false;
            // Without a parent form set isFake stays false, and real values are returned.
            IFormset parentFormset = context.GetParentFormset();
            if (parentFormset != null)
                if (parentFormset.VarSet.GetVariable("FakeSystemInfo").AsBool)
                    isFake = true;
            // The selector is truncated toward zero, so 2.9 selects case 2.
            switch ((int)argIndex)
            {
                case 1:
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : Environment.OSVersion.VersionString);
                case 2:
                    // Cases 2, 3 and 5 split one version: 10.0.19041.0 gives 10 for case 2, 0 for
                    // case 3 and 19041 for case 5.
                    return RuntimeValueProxy.Create(isFake ? 1 : Environment.OSVersion.Version.Major);
                case 3:
                    return RuntimeValueProxy.Create(isFake ? 1 : Environment.OSVersion.Version.Minor);
                case 4:
                    // The fake platform is Win32Windows cast to its integer value, unlike the
                    // other numeric cases that fake 1.
                    return RuntimeValueProxy.Create((int)(isFake ? PlatformID.Win32Windows : Environment.OSVersion.Platform));
                case 5:
                    return RuntimeValueProxy.Create(isFake ? 1: Environment.OSVersion.Version.Build);
                case 6:
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : Environment.OSVersion.ServicePack);
                case 7:
                    // Cases 7, 8 and 9 share one video query, so reading width and then height
                    // queries WMI only once.
                    return RuntimeValueProxy.Create(isFake ? 1: _query.ScreenWidth);
                case 8:
                    return RuntimeValueProxy.Create(isFake ? 1 : _query.ScreenHeight);
                case 9:
                    // Width 1920 and height 1080 give "1920x1080"; without a video controller this
                    // reads "0x0".
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : String.Format("{0}x{1}", _query.ScreenWidth, _query.ScreenHeight));
                case 10:
                    return RuntimeValueProxy.Create(isFake ? 1 : _query.InstalledRamMb);
                case 11:
                    // The whole-megabyte figure from case 10 gets a suffix, so 8192 gives "8192
                    // MB".
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : String.Format("{0} MB", _query.InstalledRamMb));
                case 12:
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : _query.ProcessorName);
                case 13:
                    // Without a default printer this returns the empty string that the field
                    // starts with.
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : _query.DefaultPrinterName);
                case 14:
                    // Cases 13 and 14 share one printer query; without a default printer this
                    // reads "0 DPI".
                    return RuntimeValueProxy.Create(isFake ? "FakeValue" : String.Format("{0} DPI", _query.DefaultPrinterDPI));
                // Selectors 15 to 18 return fixed values with no system query.
                case 15:
                    // Selector 15 gives the same invalid-value error as an out-of-range selector,
                    // even though it lies inside 1 to 18.
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                case 16:
                    return RuntimeValueProxy.Create(false);
                case 17:
                    return RuntimeValueProxy.Create(string.Empty);
                case 18:
                    return RuntimeValueProxy.Create(false);
                // This covers 0, negatives and anything above 18; for example -0.5 truncates to 0
                // and lands here.
                default:
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }

        /// <summary>
        /// Queries WMI on first use of each group and caches the result for the life of the
        /// function instance.
        /// </summary>
        private class InformationQuery
        {
            #region Fields

            /// <summary>
            /// Each group pairs a retrieved flag with its cached values. Its Retrieve method fills
            /// the values and sets the flag, and each getter calls that method before reading.
            /// </summary>
            private string _processorName = string.Empty;
            private bool _processorInfoRetrieved;
            private bool _memoryInfoRetrieved;
            /// <summary>
            /// Total bytes summed over all memory modules, kept as a long because 8 GB is
            /// 8589934592 and would overflow an int.
            /// </summary>
            private long _installedRam;
            private int _screenWidth;
            private int _screenHeight;
            private bool _videoInfoRetrieved;
            private string _defaultPrinterName = string.Empty;
            private bool _printerInfoRetrieved;
            private int _defaultPrinterDPI;

            #endregion

            #region Public properties

            public string ProcessorName
            {
                get
                {
                    RetrieveProcessorInfo();
                    return _processorName;
                }
            }

            /// <summary>
            /// Private because callers only see the megabyte figure from InstalledRamMb.
            /// </summary>
            private long InstalledRam
            {
                get
                {
                    RetrieveMemoryInfo();
                    return _installedRam;
                }
            }

            /// <summary>
            /// Bytes become whole megabytes by integer division, so 8589934592 bytes gives 8192.
            /// </summary>
            public int InstalledRamMb { get { return (int)(InstalledRam / (1024 * 1024)); } }

            public int ScreenWidth
            {
                get
                {
                    RetrieveVideoInfo();
                    return _screenWidth;
                }
            }

            public int ScreenHeight
            {
                get
                {
                    RetrieveVideoInfo();
                    return _screenHeight;
                }
            }

            public string DefaultPrinterName
            {
                get
                {
                    RetrievePrinterInfo();
                    return _defaultPrinterName;
                }
            }

            public int DefaultPrinterDPI
            {
                get
                {
                    RetrievePrinterInfo();
                    return _defaultPrinterDPI;
                }
            }

            #endregion

            #region Retrieve methods

            private void RetrieveMemoryInfo()
            {
                if (_memoryInfoRetrieved)
                    return;
                // The flag is set before querying, so a failing query is not retried.
                _memoryInfoRetrieved = true;
                // Capacity is summed over all memory modules; unparsable capacities count as 0.
                _installedRam = GetPropertiesForKey("Win32_PhysicalMemory")
                    .Select(obj => new { obj, Property = obj.Properties["Capacity"] })
                    .Sum(a => ToInt64(a.Property.Value.ToString(), 0));
            }

            /// <summary>
            /// Unlike the memory and printer groups, this flag is set only after the query. If the
            /// query throws, the flag stays unset and the next read queries again.
            /// </summary>
            private void RetrieveProcessorInfo()
            {
                if (_processorInfoRetrieved)
                    return;
                // Only the first processor's name is used.
                var processorObject = GetPropertiesForKey("win32_processor")
                    .FirstOrDefault();
                // With no processor object returned, the name stays the empty string.
                if (processorObject != null)
                    _processorName = processorObject["Name"].ToString();
                _processorInfoRetrieved = true;
            }

            private void RetrievePrinterInfo()
            {
                if (_printerInfoRetrieved)
                    return;
                // Set before querying, so a failed or empty printer search is not repeated.
                _printerInfoRetrieved = true;
                // Attribute bit 4 marks the default printer: Attributes 580 (512+64+4) matches,
                // while 576 does not. Printers without an Attributes property are skipped.
                var defaultPrinter = GetPropertiesForKey("Win32_Printer")
                    .Select(printer => new
                    {
                        printer,
                        attrProp = printer.Properties["Attributes"]
                    })
                    .Where(a => a.attrProp != null)
                    .Select(a => new { a, attr = ToInt32(a.attrProp.Value.ToString(), 0) })
                    .Where(a => (a.attr & 4) == 4)
                    .Select(a => a.a.printer)
                    .FirstOrDefault();
                // With no default printer the name stays empty and the DPI stays 0.
                if (defaultPrinter == null)
                    return;
                // A missing Name property leaves the name empty, while a Name with a null value
                // gives "<UNKNOWN>".
                var printerProperty = defaultPrinter.Properties["Name"];
                if (printerProperty != null)
                    _defaultPrinterName = printerProperty.Value != null ? printerProperty.Value.ToString() : "<UNKNOWN>";
                // Only horizontal resolution is reported as the printer DPI.
                printerProperty = defaultPrinter.Properties["HorizontalResolution"];
                // A null resolution gives 0, and unparsable text also gives 0 through ToInt32.
                if (printerProperty != null)
                    _defaultPrinterDPI = printerProperty.Value != null ? ToInt32(printerProperty.Value.ToString(), 0) : 0;
            }

            private void RetrieveVideoInfo()
            {
                if (_videoInfoRetrieved)
                    return;
                // Only the first video controller's current resolution is used; without one both
                // sizes stay 0.
                var videoControllerObject = GetPropertiesForKey("Win32_VideoController")
                    .FirstOrDefault();
                if (videoControllerObject != null)
                {
                    // Convert.ToString turns a null property value into an empty string, which
                    // ToInt32 maps to 0.
                    _screenWidth = ToInt32(Convert.ToString(videoControllerObject["CurrentHorizontalResolution"]), 0);
                    _screenHeight = ToInt32(Convert.ToString(videoControllerObject["CurrentVerticalResolution"]), 0);
                }
                // As with the processor group, the flag is set after the query, so a query that
                // throws is tried again on the next read.
                _videoInfoRetrieved = true;
            }

            /// <summary>
            /// Empty or unparsable text gives the default value instead of throwing.
            /// </summary>
            private static int ToInt32(string value, int defaultValue)
            {
                if (String.IsNullOrEmpty(value))
                    return defaultValue;
                int result;
                if (!Int32.TryParse(value, out result))
                    return defaultValue;
                return result;
            }

            /// <summary>
            /// Same fallback rules as ToInt32, widened to long for memory capacities above
            /// Int32.MaxValue.
            /// </summary>
            private static long ToInt64(string value, long defaultValue)
            {
                if (String.IsNullOrEmpty(value))
                    return defaultValue;
                long result;
                if (!Int64.TryParse(value, out result))
                    return defaultValue;
                return result;
            }

            /// <summary>
            /// The class name is placed directly into a WQL select of all properties.
            /// </summary>
            private static IEnumerable<ManagementObject> GetPropertiesForKey(string key)
            {
                // Each call builds a new searcher, and the query runs when Get is called, so every
                // group costs one WMI round trip on first use.
                ManagementObjectSearcher t = new ManagementObjectSearcher(String.Format("select * from {0}", key));
                return AsEnumerable(t.Get());
            }

            private static IEnumerable<ManagementObject> AsEnumerable(ManagementObjectCollection col)
            {
                // Cast is needed because ManagementObjectCollection is only a non-generic
                // IEnumerable; items are converted lazily as the LINQ chains enumerate them.
                return col.Cast<ManagementObject>();
            }

            #endregion
        }

        #endregion
    }
}
