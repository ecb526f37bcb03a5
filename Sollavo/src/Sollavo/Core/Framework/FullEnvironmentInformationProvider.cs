/*
 * Fills the base fields from the current machine, process, app domain, thread and base directory.
 * Each read goes through TryGetValue, so a read that throws leaves "Unknown" instead. Instance is
 * created lazily per thread, so the thread name and id describe the thread that first asked for
 * it. Because values are read only in the constructor, a later thread rename is not reflected.
 */
namespace Sollavo.Core.Framework
{
	using System;
	using System.Diagnostics;
	using System.Globalization;
	using System.Threading;

	public sealed class FullEnvironmentInformationProvider : EnvironmentInformationProviderBase
	{
		/// <summary>
		/// ThreadStatic gives each thread its own field, which is null until that thread first
		/// reads Instance.
		/// </summary>
		[ThreadStatic]
		static IEnvironmentInformationProvider _instance;

		public static IEnvironmentInformationProvider Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new FullEnvironmentInformationProvider();
				}

				return _instance;
			}
		}

		protected override void CollectEnvironmentValues()
		{
			_machineName = TryGetValue(() => Environment.MachineName);
			// Invariant formatting keeps the id's digits independent of the current culture.
			_processId = TryGetValue(() => Process.GetCurrentProcess().Id.ToString(NumberFormatInfo.InvariantInfo));
			_processName = TryGetValue(() => Process.GetCurrentProcess().ProcessName);
			_appDomainName = TryGetValue(() => AppDomain.CurrentDomain.FriendlyName);
			_threadName = TryGetValue(() => Thread.CurrentThread.Name);
			_managedThreadId = TryGetValue(() => Thread.CurrentThread.ManagedThreadId.ToString(NumberFormatInfo.InvariantInfo));
			_environmentDirectory = TryGetValue(() => AssemblyDirectory);
		}

		/// <summary>
		/// Reads the correlation manager's activity id on every call and returns Guid.Empty if that
		/// read throws.
		/// </summary>
		public override Guid GetActivityId()
		{
			try
			{
				return Trace.CorrelationManager.ActivityId;
			}
			catch (Exception)
			{
				return Guid.Empty;
			}
		}

		private string AssemblyDirectory
		{
			get
			{
				return AppDomain.CurrentDomain.BaseDirectory;
			}
		}
	}
}
