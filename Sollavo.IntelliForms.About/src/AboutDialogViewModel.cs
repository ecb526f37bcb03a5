using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using Prism.Commands;
using Sollavo.Core.Authorization;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Framework;
using Sollavo.Core.IO;
using Sollavo.Core.Model;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.IntelliConnect;
using Sollavo.Runtime.Download;

namespace Sollavo.IntelliForms.About
{
	/// <summary>
	/// Everything shown in the dialog is built once in the constructor. Apart from ClientId,
	/// nothing is refreshed while the dialog is open.
	/// </summary>
	public class AboutDialogViewModel
	{
		private readonly IAuthentication _authentication;
		private readonly PubLookup _pubLookup;
		private readonly IPreferenceRepository _preferences;
		private readonly PathProvider _pathProvider;
		private readonly IServerInfo _serverInfo;
		/// <summary>
		/// The dialog subscribes to this to show the download test window. With no subscriber, the
		/// command only records the metric.
		/// </summary>
		public EventHandler<CancelEventArgs<DownloadTestViewModel>> HandleOpenDownloadTest;

		#region Constructors
		[ImportingConstructor]
		public AboutDialogViewModel(IAuthentication authentication, PubLookup pubLookup, IPreferenceRepository preferences, IServerInfo serverInfo)
		{
			_authentication = authentication;
			_pubLookup = pubLookup;
			_preferences = preferences;
			_pathProvider = new PathProvider(FullEnvironmentInformationProvider.Instance);
			_serverInfo = serverInfo;
			
			Title = "About MELRILIX\u00AE IntelliForms\u00AE";
			ProductName = "MELRILIX IntelliForms";

			// The version comes from the entry assembly, the host executable, and not from this
			// plugin's own file.
			var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			ProgramVersion = versionInfo.FileVersion;

			var linkerTimestamp = RetrieveLinkerTimestamp();
			LastUpdated = linkerTimestamp.ToString();

			LoadCopyrightInfo();
			LoadLicenseInfo();
			LoadProgramsList();
			LoadVersionsInfo();
			LoadAdditionalInfo();

			OpenSystemInfoCommand = new DelegateCommand<object>(OpenSystemInfo);
			DownloadTestCommand = new DelegateCommand<object>(OpenDownloadTest);
		}

		private void OpenDownloadTest(object obj)
		{
			using (new MenuUsageMetric("About - Download Test", "About Dialog"))
			{
				if (HandleOpenDownloadTest != null)
				{
					var vm = new DownloadTestViewModel(_serverInfo);
					var args = new CancelEventArgs<DownloadTestViewModel>(vm);

					HandleOpenDownloadTest(this, args);
				}
			}
		}

		private string CombinePath(string resource)
		{
			return Path.Combine(_pathProvider.GetRoot(PathClassifications.Root).FullName, resource);
		}

		private void LoadCopyrightInfo()
		{
			try
			{
				var fileStreamReader = new StreamReader(CombinePath("Resources\\IntelliForms_Copyright.txt"), Encoding.Default);
				CopyrightText = fileStreamReader.ReadToEnd();
				fileStreamReader.Close();
			}
			catch (Exception ex)
			{
				CopyrightText = "MELRILIX IntelliForms copyright information is currently unavailable.";
				Console.Error.WriteLine("ABOUT DIALOG -- Error loading copyright text: {0}".FormatWith(ex.Message));
			}
		}

		private void LoadLicenseInfo()
		{
			try
			{
				var fileStreamReader = new StreamReader(CombinePath("Resources\\IntelliForms_EULA.txt"), Encoding.Default);
				LicenseText = fileStreamReader.ReadToEnd();
				fileStreamReader.Close();
			}
			catch (Exception ex)
			{
				LicenseText = "License text is currently unavailable.";
				Console.Error.WriteLine("ABOUT DIALOG -- Error loading license text: {0}".FormatWith(ex.Message));
			}
		}

		private void LoadProgramsList()
		{
			var builder = new StringBuilder("Installed Programs:");

			foreach (var code in _authentication.Products)
			{
				var product = _pubLookup.Lookup(code.ToString(CultureInfo.InvariantCulture));
				// Codes with no lookup entry are skipped, and so is any program whose description
				// contains TPP. If no code matches, only the heading is shown.
				if (product != null && !product.ProgramDescription.Contains("TPP"))
				{
					builder.AppendLine();
					builder.Append(product.ProgramDescription);
				}
			}

			ProgramsText = builder.ToString();
		}

		private void LoadVersionsInfo()
		{
			// Build a list of all assemblies loaded into the current AppDomain.
			// Sort that list by name and then build a string of
			// the sorted list.
			var assemblyNameList = AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
				.Select(a => new { assembly = a, name = a.GetName() })
				.OrderBy(a => a.name.Name)
				.Select(a => a.name);

			var sortedList = new SortedList<string, string>();
			var builder = new StringBuilder();

			// Two loaded assemblies with the same simple name but different versions share one
			// entry, with their versions joined.
			foreach (var assemblyName in assemblyNameList)
			{
				string existing;
				var version = assemblyName.Version.ToString();
				sortedList[assemblyName.Name] = sortedList.TryGetValue(assemblyName.Name, out existing) ? existing + ", " + version : version;
			}

			foreach (var kvp in sortedList)
				builder.AppendFormatLine("{0,-60}{1}", kvp.Key, kvp.Value);

			VersionInfoText = builder.ToString();
		}

		private void LoadAdditionalInfo()
		{
			var builder = new StringBuilder();
			var appPath = _pathProvider.GetRoot(PathClassifications.Root).FullName;

			builder.AppendLine("Application Path: {0}".FormatWith(appPath));

			AdditionalInformationText = builder.ToString();
		}
		#endregion

		#region Properties and Members
		public DelegateCommand<object> OpenSystemInfoCommand { get; private set; }

		public DelegateCommand<object> DownloadTestCommand { get; private set; }

		/// <summary>
		/// Gets the title.
		/// </summary>
		public string Title { get; private set; }

		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		public string ProductName { get; private set; }

		/// <summary>
		/// Gets or sets the program version.
		/// </summary>
		public string ProgramVersion { get; set; }

		/// <summary>
		/// Gets the last updated.
		/// </summary>
		public string LastUpdated { get; private set; }

		/// <summary>
		/// Gets or sets the client id.
		/// </summary>
		public string ClientId
		{
			get { return _preferences.GetValue(IntelliConnectMetadataKeys.ClientId); }
			set { _preferences.SetValue(IntelliConnectMetadataKeys.ClientId, value); }
		}

		/// <summary>
		/// Gets or sets the copyright text.
		/// </summary>
		public string CopyrightText { get; set; }

		/// <summary>
		/// Gets or sets the license text.
		/// </summary>
		public string LicenseText { get; set; }

		/// <summary>
		/// Gets or sets the programs text.
		/// </summary>
		public string ProgramsText { get; set; }

		/// <summary>
		/// Gets or sets the version info text.
		/// </summary>
		public string VersionInfoText { get; set; }

		/// <summary>
		/// Gets or sets the additional.
		/// </summary>
		public string AdditionalInformationText { get; set; }

		public string HelpKeyword
		{
			get { return "About IntelliForms Dialog Box"; }
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The tool's path is looked up first under MSInfo\Path and then under Shared Tools
		/// Location\MSInfo, with MSInfo32.exe appended to the second. The method returns true only
		/// when the file exists.
		/// </summary>
		private static bool GetMsinfo32Path(out string strPath)
		{
			strPath = string.Empty;

			object objResult = null;
			FileInfo fileInfoMsinfo32;
			var registryKeyLocalMachine = Registry.LocalMachine;

			if (registryKeyLocalMachine != null)
			{
				// Search for the MSInfo key in HKLM\Software\Microsoft\Shared Tools\MSInfo
				registryKeyLocalMachine = registryKeyLocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools\MSInfo");
				if (registryKeyLocalMachine != null)
					objResult = registryKeyLocalMachine.GetValue("Path");

				// If we didn't find it, search in:
				// HKLM\Software\Microsoft\Shared Tools Location
				if (objResult == null)
				{
					registryKeyLocalMachine = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shared Tools Location");

					if (registryKeyLocalMachine != null)
					{
						objResult = registryKeyLocalMachine.GetValue("MSInfo");

						// Found it so combine the path to get the executable
						if (objResult != null)
							strPath = Path.Combine(objResult.ToString(), "MSInfo32.exe");
					}
				}
				else
					strPath = objResult.ToString();

				// Check cannot be null or empty and that the file exists
				try
				{
					// FileInfo throws ArgumentException on an empty or blank path, which is the
					// case when neither registry value was found.
					fileInfoMsinfo32 = new FileInfo(strPath);
				}
				catch (ArgumentException)
				{
					// If you supplied a zero-length string as the 'path' argument you will get:
					// "Illegal characters in path." when the path is rooted at the drive level.
					// Ex. "d:\" fails option.Exists
					// Same error is returned for empty string "" or spaces " "
					strPath = string.Empty;

					return false;
				}

				return fileInfoMsinfo32.Exists;
			}

			return false;
		}

		private static void OpenSystemInfo(object obj)
		{
			// Get path to system info tool
			string strPath;

			// Execute the path if we have one
			if (GetMsinfo32Path(out strPath))
			{
				try
				{
					// A failed launch is only logged, so the button simply does nothing visible.
					Process.Start(strPath);
				}
				catch (System.ComponentModel.Win32Exception exception)
				{
					var log = LogFactory.GetCurrentClassLogger();
					log.WarnException("Failed to start MS system info process.", exception);
				}
			}
		}

		// Retrieve linker timestamp metadata.
		private static DateTime RetrieveLinkerTimestamp()
		{
			// This reads the header of the calling assembly, which is the assembly that holds this
			// class.
			string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
			const int PeHeaderOffset = 60;
			const int LinkerTimestampOffset = 8;
			var buffer = new byte[2048];
			Stream stream = null;

			try
			{
				stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
				stream.Read(buffer, 0, 2048);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}

			// The four bytes at offset 60 give the file position of the PE header. The linker
			// timestamp sits 8 bytes past that, counted in seconds since 1970 UTC. Only the first
			// 2048 bytes are read, so the header must start inside them.
			int peHeaderPosition = BitConverter.ToInt32(buffer, PeHeaderOffset);
			int secondsSince1970 = BitConverter.ToInt32(buffer, peHeaderPosition + LinkerTimestampOffset);
			var dt = new DateTime(1970, 1, 1, 0, 0, 0);
			dt = dt.AddSeconds(secondsSince1970);
			// Only whole hours of the local offset are added, so for a zone at UTC+5:30 the time
			// shown is 30 minutes behind local time.
			dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);

			return dt;
		}
		#endregion
	}
}
