/*
 * Gathers a snapshot of the host machine and reports it as a usage metric. The constructor fills
 * every value property at once. Six values come from the caller. Memory, default browser,
 * operating system, processor and the system assessment file are read by the private helpers from
 * WMI, the registry, the environment and the Windows directory. Nothing is cached, so each new
 * instance repeats those reads. PerformCustomOperation runs the base step first, then copies the
 * values into a dictionary under display keys and sends them through
 * ApplicationInsightsLog.TrackMetric with a value of 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;
using Microsoft.Win32;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    /// <summary>
    /// The Caption constant is passed both as the third positional argument and as the named
    /// Caption, so changing it changes both.
    /// </summary>
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class ComputerInfoUsageMetric : UsageMetricBase
    {

        public const string Caption = "Computer Information";

        public const string Description = "Informations about user machine";

        [EventMetricValue("Memory", SummaryFunction.Sum, "LORRERO", Caption = "Memory", Description = "Memory")]
        public string Memory { get; set; }

        [EventMetricValue("MonitorResolution", SummaryFunction.Sum, "LORRERO", Caption = "Monitor Resolution", Description = "Monitor Resolution")]
        public string MonitorResolution { get; set; }

        [EventMetricValue("PrinterInfo", SummaryFunction.Sum, "LORRERO", Caption = "Printer Infomations", Description = "Default Printer Informations")]
        public string PrinterInfo { get; set; }

        [EventMetricValue("DefaultBrowser", SummaryFunction.Sum, "LORRERO", Caption = "Default Browser", Description = "Default Web Browser")]
        public string DefaultBrowser { get; set; }

        [EventMetricValue(".NETVersion", SummaryFunction.Sum, "LORRERO", Caption = ".NET Version", Description = ".NET Version")]
        public string NetVersion { get; set; }

        [EventMetricValue("OS", SummaryFunction.Sum, "LORRERO", Caption = "Operating System", Description = "Operating System")]
        public string Os { get; set; }

        [EventMetricValue("ProcessorInformations", SummaryFunction.Sum, "LORRERO", Caption = "Processor Informations", Description = "Processor Informations")]
        public string Processor { get; set; }

        [EventMetricValue("MachineName ", SummaryFunction.Sum, "LORRERO", Caption = "Machine Name", Description = "Machine Name")]
        public string MachineName { get; set; }

        [EventMetricValue("InstallPath", SummaryFunction.Sum, "LORRERO", Caption = "Install Path", Description = "The installation path")]
        public string InstallPath { get; set; }

        [EventMetricValue("RegionalSettings", SummaryFunction.Sum, "LORRERO", Caption = "Regional Setting", Description = "Regional Settings")]
        public string RegionalSetting { get; set; }

        [EventMetricValue("WinSatFile", SummaryFunction.Sum, "LORRERO", Caption = "WinSat File", Description = "WinSat File Content")]
        public string WinSatFile { get; set; }

        /// <summary>
        /// Built once per instance from the ApplicationName setting plus a fixed suffix;
        /// PerformCustomOperation sends it as the metric name.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Computer Information";

        /// <summary>
        /// The helpers run synchronously, in the order written. Only SystemDefaultBrowser catches
        /// its own errors, so a WMI, registry or file failure in the others escapes the constructor
        /// and no instance is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComputerInfoUsageMetric(string monitorResolution, string printerInfo, string netVersion, string machineName, string installPath, string regionalSettings)
            : base("DataGrab")
        {
            Memory = GetRamMemory();
            MonitorResolution = monitorResolution;
            PrinterInfo = printerInfo;
            DefaultBrowser = SystemDefaultBrowser();
            NetVersion = netVersion;
            Os = OsInfo();
            Processor = CpuSpeed();
            MachineName = machineName;
            InstallPath = installPath;
            RegionalSetting = regionalSettings;
            WinSatFile = GetWinSatFile();
        }
        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            // The keys differ from the attribute value names (for example "NET Version" against
            // ".NETVersion"), so renaming one set does not affect the other. Every key is
            // distinct, which the collection initializer needs to avoid a duplicate-key exception.
            var properties = new Dictionary<string, string>
            {
                { "Memory", Memory },
                { "Monitor Resolution", MonitorResolution },
                { "Printer Info", PrinterInfo },
                { "Default Browser", DefaultBrowser },
                { "NET Version", NetVersion },
                { "Operating System", Os },
                { "Processor", Processor },
                { "Machine Name", MachineName },
                { "Install Path", InstallPath },
                { "Regional Setting", RegionalSetting },
                { "WinSat File", WinSatFile }
            };

            // The sent value is always 1; the collected data travels only in the properties.
            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }

        /// <summary>
        /// Adds up the Capacity property of every Win32_PhysicalMemory instance, which is in bytes.
        /// For example, two 8 GiB modules give 8589934592 + 8589934592 = 17179869184, returned as
        /// "17179869184".
        /// </summary>
        private string GetRamMemory()
        {
            var Query = new ManagementObjectSearcher("select * from Win32_PhysicalMemory");
            // When the query returns no instances, Sum yields 0 and the method returns "0".
            double capacity = Query.Get().Cast<ManagementObject>().Sum(val => Convert.ToDouble(val.GetPropertyValue("Capacity")));
            return capacity.ToString();
        }

        /// <summary>
        /// Returns the lowercased, unquoted executable path of the HTTP open command, or an empty
        /// string if it cannot be read. Any exception is swallowed, and whatever browserPath held
        /// at that moment is returned.
        /// </summary>
        private string SystemDefaultBrowser()
        {
            var browserPath = string.Empty;
            RegistryKey registryKey = null;
            try
            {
                // The key is opened read-only, and GetValue(null) reads its default value. A
                // missing default value makes ToString throw, and the catch then returns the empty
                // string.
                registryKey = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false);
                if (registryKey != null)
                    browserPath = registryKey.GetValue(null).ToString().ToLower().Replace("\"", "");

                // Trims command-line arguments after the executable. For example,
                // c:\apps\web\web.exe -- %1 does not end in "exe", so it is cut to
                // LastIndexOf(".exe") + 4, giving c:\apps\web\web.exe. With an empty path the
                // index is -1, Substring(0, 3) throws, and an empty string is returned.
                if (!browserPath.EndsWith("exe"))
                    browserPath = browserPath.Substring(0, browserPath.LastIndexOf(".exe") + 4);
            }
            catch
            {
                // Ignore it
            }
            finally
            {
                // Runs on both success and failure, so the key handle is closed even when parsing
                // throws.
                registryKey?.Close();
            }
            return browserPath;
        }

        /// <summary>
        /// Reads the first processor's registry entry and joins the vendor identifier and the
        /// "~MHz" value with a space. For example, vendor "V" and 3000 give "V 3000".
        /// </summary>
        private string CpuSpeed()
        {
            var registryKey = Registry.LocalMachine;
            registryKey = registryKey.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0");
            if (registryKey != null)
            {
                var mhz = registryKey.GetValue("~MHz");
                // A missing "~MHz" value leaves a trailing space after the vendor; a missing key
                // returns an empty string instead.
                return registryKey.GetValue("VendorIdentifier") + " " + (mhz != null ? mhz.ToString() : null);
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps Environment.OSVersion to a "Windows &lt;name&gt;" label, then appends the service
        /// pack and the bit width. For example, 6.1 with "Service Pack 1" on a 64-bit architecture
        /// gives "Windows 7 Service Pack 1 64-bit".
        /// </summary>
        private static string OsInfo()
        {
            OperatingSystem os = Environment.OSVersion;
            var version = os.Version;
            var operatingSystem = "";

            if (os.Platform == PlatformID.Win32Windows)
                switch (version.Minor)
                {
                    //Windows 95
                    case 0:
                        operatingSystem = "95";
                        break;

                    //Windows 98
                    case 10:
                        operatingSystem = version.Revision.ToString() == "2222A" ? "98SE" : "98";
                        break;

                    //Windows Me
                    case 90:
                        operatingSystem = "Me";
                        break;
                }

            if (os.Platform == PlatformID.Win32NT)
                switch (version.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        // Minor 0 maps to 2000; every other minor under major 5 maps to XP.
                        operatingSystem = version.Minor == 0 ? "2000" : "XP";
                        break;
                    case 6:
                        // NT 6.0 is Vista, 6.1 is 7, 6.2 is 8 and 6.3 or later is 8.1.
                        operatingSystem = version.Minor == 0 ? "Vista" : version.Minor == 1 ? "7" : version.Minor == 2 ? "8" : "8.1";
                        break;
                }

            // Versions that no case matches, such as major 10, leave the name empty. They skip the
            // prefix and suffixes, and the method returns "".
            if (operatingSystem != "")
            {
                operatingSystem = "Windows " + operatingSystem;
                //Add service pack to operatingSystem if any
                if (os.ServicePack != "")
                    operatingSystem = operatingSystem + " " + os.ServicePack;

                //Add Architecture like 32-bit Or 64-bit
                operatingSystem = operatingSystem + $" {GetOSArchitecture()}-bit";
            }

            return operatingSystem;
        }

        /// <summary>
        /// Returns 32 when PROCESSOR_ARCHITECTURE is unset, empty, or begins with "x86" in any
        /// letter case; otherwise it returns 64.
        /// </summary>
        private static int GetOSArchitecture()
        {
            var pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

            // Only the first three characters are compared, case-insensitively. "AMD64" gives
            // "AMD" against "x86", which is non-zero, so 64; "X86" matches, so 32.
            return (!string.IsNullOrEmpty(pa) && string.Compare(pa, 0, "x86", 0, 3, true) != 0)
                ? 64
                : 32;
        }

        /// <summary>
        /// Returns the full text of a formal assessment XML file from the Windows performance data
        /// store. It prefers a file whose path contains "Recent", then one containing "Initial",
        /// and otherwise returns an empty string.
        /// </summary>
        private string GetWinSatFile()
        {
            DirectoryInfo dir = new DirectoryInfo(Environment.ExpandEnvironmentVariables(@"%WinDir%\Performance\WinSAT\DataStore\"));

            if (dir.Exists)
            {
                // The list is materialised once so that both lookups below search the same set of
                // files.
                var files = dir.EnumerateFileSystemInfos("*Formal.Assessment*.xml").ToList();

                //First try to load Formal.Assessment (Recent).WinSAT.xml file
                var fileInfo = files.FirstOrDefault(f => f.FullName.Contains("Recent"));
                // Contains is case-sensitive, and when several files match, FirstOrDefault takes
                // the first in enumeration order.
                if (fileInfo != null)
                    return File.ReadAllText(fileInfo.FullName);

                //If not present try to load Formal.Assessment (Initial).WinSAT.xml file
                fileInfo = files.FirstOrDefault(f => f.FullName.Contains("Initial"));
                if (fileInfo != null)
                    return File.ReadAllText(fileInfo.FullName);
            }

            //Finally no file found .. returning empty string..
            return string.Empty;
        }
    }
}
