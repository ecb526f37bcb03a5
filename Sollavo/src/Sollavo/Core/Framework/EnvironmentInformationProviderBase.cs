/*
 * Base class for environment providers. Each value field starts as "Unknown". The constructor
 * calls the abstract CollectEnvironmentValues, which a subclass overrides to fill the fields. The
 * public properties only return those stored fields, so the values are taken once, at
 * construction. Because the base constructor makes this call, the override runs before any derived
 * constructor body.
 */
namespace Sollavo.Core.Framework
{
	using System;

	public abstract class EnvironmentInformationProviderBase : IEnvironmentInformationProvider
	{
		/// <summary>
		/// Starting value of every field, and the fallback used by the one-argument TryGetValue.
		/// </summary>
		public const string UnknownValue = "Unknown";
		protected string _machineName = UnknownValue;
		protected string _processId = UnknownValue;
		protected string _processName = UnknownValue;
		protected string _appDomainName = UnknownValue;
		protected string _threadName = UnknownValue;
		protected string _managedThreadId = UnknownValue;
		protected string _environmentDirectory = UnknownValue;

		protected EnvironmentInformationProviderBase()
		{
			CollectEnvironmentValues();
		}

		/// <summary>
		/// Returns whatever action returns, including null, and returns defaultValue only when
		/// action throws an exception of any type.
		/// </summary>
		protected static string TryGetValue(Func<string> action, string defaultValue)
		{
			try
			{
				return action();
			}
			catch
			{
				return defaultValue;
			}
		}

		protected static string TryGetValue(Func<string> action)
		{
			return TryGetValue(action, UnknownValue);
		}

		#region IEnvironmentInformationProvider Members

		public string MachineName
		{
			get { return _machineName; }
		}

		public string AppDomainName
		{
			get { return _appDomainName; }
		}

		public string ProcessId
		{
			get { return _processId; }
		}

		public string ProcessName
		{
			get { return _processName; }
		}

		public string ThreadName
		{
			get { return _threadName; }
		}

		public string ManagedThreadId
		{
			get { return _managedThreadId; }
		}

		public string EnvironmentDirectory
		{
			get { return _environmentDirectory; }
		}

		#endregion

		protected abstract void CollectEnvironmentValues();

		/// <summary>
		/// Left to subclasses and not cached in a field, so each call can read the current value.
		/// </summary>
		public abstract Guid GetActivityId();
	}
}
