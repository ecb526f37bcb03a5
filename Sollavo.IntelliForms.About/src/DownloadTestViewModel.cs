/*
 * Measures download speed by fetching a test file from the first server listed for the product
 * year and saving it in the temp folder, then reporting the elapsed time, the size in KB and the
 * rate. ExecuteDownloadTest clears the previous results and starts the asynchronous download and
 * the stopwatch. UpdateProgress drives the progress bar and captures the file size, and
 * DownloadCompleted stops the timer and fills in the results. The properties are plain
 * auto-properties, so bindings update only through the explicit OnPropertyChanged calls.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Prism.Commands;
using Sollavo.Core.Model;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Download;

namespace Sollavo.IntelliForms.About
{
	public class DownloadTestViewModel : BaseModel
	{
		private readonly IServerInfo _serverInfo;
		private readonly Stopwatch _timer;
		private readonly string _year;
		/// <summary>
		/// Size in whole KB, taken from the first progress event; zero means it is not yet known.
		/// </summary>
		private long _fileSize;

		private const string _testFile = "IF_Download_Test_File.aaa";

		public DownloadTestViewModel(IServerInfo serverInfo)
		{
			_serverInfo = serverInfo;
			_timer = new Stopwatch();
			_year = ApplicationConstants.ProductYear.ToString();

			TestInProgress = false;
			StartDownloadTest = new DelegateCommand(ExecuteDownloadTest);
		}

		public bool TestInProgress { get; private set; }

		public double DownloadProgress { get; private set; }

		public string DownloadStatus { get; private set; }

		public string TotalTime { get; private set; }

		public string FileSize { get; private set; }

		public string DownloadRate { get; private set; }

		public DelegateCommand StartDownloadTest { get; private set; }

		private void ExecuteDownloadTest()
		{
			using (var web = new WebClient())
			{
				web.DownloadProgressChanged += UpdateProgress;
				web.DownloadFileCompleted += DownloadCompleted;

				var endpoints = _serverInfo.Servers(ApplicationConstants.ProductYear.ToString());
				if (endpoints.IsNullOrEmpty())
				{
					DownloadStatus = "There was an error attempting to contact the server.";
					return;
				}

				_fileSize = 0;
				DownloadProgress = 0;
				TotalTime = string.Empty;
				FileSize = string.Empty;
				DownloadRate = string.Empty;
				TestInProgress = true;
				DownloadStatus = "Testing...";

				OnPropertyChanged("DownloadProgress");
				OnPropertyChanged("TotalTime");
				OnPropertyChanged("FileSize");
				OnPropertyChanged("DownloadRate");
				OnPropertyChanged("TestInProgress");
				OnPropertyChanged("DownloadStatus");

				var server = endpoints.First();
				// The server entry is joined directly to the file name, so it must already end
				// with a path separator.
				var uri = new Uri("{0}{1}".FormatWith(server, _testFile));
				var tempLocation = "{0}{1}".FormatWith(Path.GetTempPath(), "IntelliFormsTestFile.aaa");

				web.DownloadFileAsync(uri, tempLocation);
				_timer.Reset();
				_timer.Start();
			}
		}

		private void DownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
			_timer.Stop();
			TestInProgress = false;

			// An error and a cancellation both clear the bar and show the same message, leaving
			// time, size and rate empty as they were reset at test start.
			if (args.Error != null)
			{
				DownloadProgress = 0;
				DownloadStatus = "Test failed. Please check your internet connection.";
			}
			else if (args.Cancelled)
			{
				DownloadProgress = 0;
				DownloadStatus = "Test failed. Please check your internet connection.";
			}
			else
			{
				// Record total time
				var output = (_timer.ElapsedMilliseconds / 1000.0);
				TotalTime = "{0:N2} seconds".FormatWith(output);

				// Record file size
				FileSize = "{0:N0} KB".FormatWith(_fileSize);

				// Record download rate
				var rate = (_fileSize / (_timer.ElapsedMilliseconds / 1000.0));
				DownloadRate = "{0:N0} KB/Sec".FormatWith(rate);

				DownloadProgress = 100;
				DownloadStatus = "Test Complete.";
			}

			// Every displayed property is raised whichever branch ran, because the setters do not
			// notify on their own.
			OnPropertyChanged("DownloadProgress");
			OnPropertyChanged("TotalTime");
			OnPropertyChanged("FileSize");
			OnPropertyChanged("DownloadRate");
			OnPropertyChanged("TestInProgress");
			OnPropertyChanged("DownloadStatus");
		}

		private void UpdateProgress(object sender, DownloadProgressChangedEventArgs args)
		{
			if (_fileSize == 0)
			{
				// Integer division truncates, so 5,000,000 bytes becomes 4882 KB.
				_fileSize = args.TotalBytesToReceive/1024;
			}
			DownloadProgress = args.ProgressPercentage;
			OnPropertyChanged("DownloadProgress");
		}
	}
}
