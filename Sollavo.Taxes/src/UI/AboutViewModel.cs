/*
 * Builds the texts and commands behind the about dialog: program and forms versions, installed
 * programs, loaded assembly versions and extra lines from other modules. The main constructor
 * computes these texts once. Two aggregator events ask subscribers to add their version entries
 * and additional lines before the texts are built. ClientId and the dev-mode flags are read from
 * preferences on every access. The commands launch system information, the admin console or the
 * help command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Sollavo.Core;
using Sollavo.Core.Authorization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.UI.Wpf;
using Sollavo.UI.Wpf.UserInput;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Taxes.Messages;
using System.ComponentModel;
using System.Configuration;
using Log = Gibraltar.Agent.Log;

namespace Sollavo.Taxes.UI
{
    public class AboutViewModel
    {
        private readonly PreferenceRepository _preferences;
        private readonly IEventAggregator _eventAggregator;
        private readonly PathProvider _pathProvider;

        public AboutViewModel(PreferenceRepository preferences, PathProvider pathProvider, IManifestServer manifestServer,
                              ProductCodeLookup productCodeLookup, IEventAggregator eventAggregator)
        {
            TitleFontSize = 48;
            _eventAggregator = eventAggregator;
            _preferences = preferences;
            _pathProvider = pathProvider;

            // The version comes from the file version resource of the entry executable, not of
            // this assembly.
            var productInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            ProgramVersion = productInfo.FileVersion;

            // A local forms version of -1 is shown as "None". Any other value is printed with
            // invariant culture, for example 1523 as "1523".
            var behindRevs = manifestServer.FormMasterMetadataLocalVersion();
            FormsVersion = behindRevs == -1 ? "None" : behindRevs.ToString(CultureInfo.InvariantCulture);

            var programInfo = new StringBuilder("Installed Programs:");
            var programs = _preferences.Metadata.GetValue(AuthorizationPreferences.InstalledPrograms).AsValueList;
            // In a demo client, every listed program is prefixed with "Evaluation ".
            var isDemoClient = ActivationCodeHelper.IsDemoClient(_preferences);
            if (!programs.IsEmpty())
            {
                // Codes the lookup does not know yield null and are skipped. Each known program
                // goes on its own line below the heading.
                foreach (var entry in programs.Select(x => productCodeLookup.CodeLookup(x.AsString))
                                              .Where(entry => entry != null))
                {
                    programInfo.AppendLine();
                    programInfo.Append("{0}{1}".FormatWith(isDemoClient ? "Evaluation " : string.Empty, entry.ProgramDescription));
                }
            }

            ProgramsText = programInfo.ToString();

            LoadVersionsInfo();
            LoadAditionalInfo();

            AdminConsoleCommand = new DelegateCommand<object>(OpenAdminConsole, CanOpenAdminConsole);
            OpenSystemInfoCommand = new DelegateCommand<object>(OpenSystemInfo);
            ContactUsCommand = new DelegateCommand<object>(HandleContactUsCommand);
        }

        private void LoadVersionsInfo()
        {
            // Dynamic assemblies and assemblies without a file location are left out. The rest are
            // ordered by simple name.
            var references =
                (from a in AppDomain.CurrentDomain.GetAssemblies()
                 where a.IsDynamic == false && !string.IsNullOrEmpty(a.Location)
                 select new { a, an = a.GetName() })
                .OrderBy(a => a.an.Name)
                .Select(a => a.an);
            var list = new SortedList<string, string>();
            var sb = new StringBuilder();
            foreach (var an in references)
            {
                // Two loaded assemblies sharing a simple name share one entry, with their versions
                // joined. SortedList.Add below still throws when a subscriber reuses a name.
                string existing;
                var version = an.Version.ToString();
                list[an.Name] = list.TryGetValue(an.Name, out existing) ? existing + ", " + version : version;
            }

            // Subscribers fill this dictionary during Publish. Their entries are merged into the
            // assembly list afterwards.
            var eventArgs = new RequestVersionInfoEventArgs { VersionInfo = new Dictionary<string, string>() };
            _eventAggregator.GetEvent<RequestVerionInfoEvent>().Publish(eventArgs);
            foreach (var item in eventArgs.VersionInfo)
            {
                list.Add(item.Key, item.Value);
            }

            foreach (var item in list)
            {
                // Each name is left-aligned in a 60-character column, followed by its version. The
                // SortedList yields the lines in key order.
                sb.AppendFormatLine("{0,-60}{1}", item.Key, item.Value);
            }

            VersionInfoText = sb.ToString();
        }

        private void LoadAditionalInfo()
        {
            var eventArgs = new RequestAdditionalInfoEventArgs { AdditionalInfo = new List<string>() };
            _eventAggregator.GetEvent<RequestAdditionalInfoEvent>().Publish(eventArgs);

            // If no subscriber adds a line, AdditionalInformationText stays null.
            if (eventArgs.AdditionalInfo.Count == 0)
                return;

            var sb = new StringBuilder();
            foreach (var item in eventArgs.AdditionalInfo)
            {
                sb.AppendLine(item);
            }

            AdditionalInformationText = sb.ToString();
        }

        #region ContactUsCommand
        private static void HandleContactUsCommand(object obj)
        {
            // Passing a null target makes the routed Help command run against the element with
            // keyboard focus.
            System.Windows.Input.ApplicationCommands.Help.Execute(obj, null);
        }
        #endregion

        /// <summary>
        /// This constructor sets only the three texts. It leaves preferences unset, which ClientId,
        /// IsDevMode and IsNotDevMode need, and it leaves all commands null.
        /// </summary>
        public AboutViewModel(string title, string productName, string tagLine)
        {
            Title = title;
            ProductName = productName;
            TagLine = tagLine;
        }

        #region Commands
        public DelegateCommand<object> AdminConsoleCommand { get; private set; }
        public DelegateCommand<object> OpenSystemInfoCommand { get; private set; }
        public DelegateCommand<object> ContactUsCommand { get; private set; }
        #endregion

        #region properties
        public string Title { get; set; }

        public double TitleFontSize { get; set; }

        public bool ShowTradeMark { get; set; }

        public string ProductName { get; set; }

        public string TagLine { get; set; }

        public string ProgramVersion { get; set; }

        public string FormsVersion { get; set; }

        public string ClientId
        {
            get
            {
                // An empty stored id is returned as an empty string instead of the value's own
                // conversion.
                var clientId = _preferences.Metadata.GetValue(AuthorizationPreferences.ClientId);
                if (!clientId.IsEmpty)
                    return clientId.AsString;

                return string.Empty;
            }
            // Setting the property writes straight into preference metadata, so the change is not
            // held locally.
            set { _preferences.Metadata[AuthorizationPreferences.ClientId] = value; }
        }

        public bool IsDevMode
        {
            get { return DevModeMetadata.IsDevModeEnabled(_preferences); }
        }

        public bool IsNotDevMode { get { return !DevModeMetadata.IsDevModeEnabled(_preferences); } }

        public string CopyrightText { get; set; }

        public string LicenseText { get; set; }

        public string ProgramsText { get; set; }

        public string VersionInfoText { get; set; }

        public string AdditionalInformationText { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true only when the resolved path names an existing file. On false, msinfo32Path
        /// is either empty or holds a path whose file is missing.
        /// </summary>
        private static bool GetMsinfo32Path(out string msinfo32Path)
        {
            msinfo32Path = String.Empty;

            object pathValue = null;

            var key = Registry.LocalMachine;
            if (key != null)
            {
                // The Path value under this key holds the full executable path.
                key = key.OpenSubKey(@"Software\Microsoft\Shared Tools\MSInfo");
                if (key != null)
                {
                    pathValue = key.GetValue("Path");
                }
                // The fallback key holds only a folder, so the executable name is appended to it.
                if ((pathValue == null) && (key != null))
                {
                    // In Windows XP, MSINFO32.EXE path information (the first value) exists in the wrong Registry subkey.
                    // Verified bug: http://support.microsoft.com/?id=251868
                    key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools Location");
                    if (key != null)
                    {
                        pathValue = key.GetValue("MSInfo");
                        if (pathValue != null)
                        {
                            msinfo32Path = Path.Combine(pathValue.ToString(), "MSInfo32.exe");
                        }
                    }
                }
                else if (pathValue != null)
                {
                    msinfo32Path = pathValue.ToString();
                }

                // If neither key gave a path, FileInfo on the empty string throws
                // ArgumentException, which is caught here and ends in false.
                try
                {
                    return (new FileInfo(msinfo32Path).Exists);
                }
                catch (ArgumentException)
                {
                    msinfo32Path = String.Empty;
                }
            }
            return false;
        }

        private static void OpenSystemInfo(object obj)
        {
            string msinfo32Location;
            if (GetMsinfo32Path(out msinfo32Location))
            {
                try
                {
                    // A launch failure from the OS is swallowed, so the command simply does
                    // nothing.
                    Process.Start(msinfo32Location);
                }
                catch (Win32Exception)
                { }
            }
        }

        private void OpenAdminConsole(object obj)
        {
            try
            {
                // The wait cursor lasts only while Process.Start runs, not until the console has
                // loaded.
                using (new WaitCursor())
                {
                    Process.Start(GetAdminConsolePath(), GetAdminConsoleArgs());
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an empty path, is logged as information and never shown
                // to the user.
                Log.Information(ex, "Admin Console", "About dialog", ex.Message);
            }
        }

        private string GetAdminConsoleArgs()
        {
            // the index is provided so the newly lunched app can load on the same monitor
            return string.Format("{0}", UIHelper.IndexOfCurrentScreen());
        }

        private string GetAdminConsolePath()
        {
            // The RegistryRoot app setting names the full key. Registry.GetValue returns null when
            // that key is missing, and the empty-string default when only the value is missing.
            var value = Registry.GetValue(ConfigurationManager.AppSettings["RegistryRoot"], "AdminConsolePath", string.Empty);
            if (value != null)
                return value.ToString();
            return string.Empty;
        }

        private bool CanOpenAdminConsole(object obj)
        {
            // CanExecute reads the registry and checks the file system each time the command is
            // queried.
            return File.Exists(GetAdminConsolePath());
        }
        #endregion
    }
}
