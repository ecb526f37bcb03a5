using System;
using System.Collections.Generic;
using System.Reflection;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Core.Metrics.SemanticLogging.Providers
{
	/// <summary>
	/// A data provider that provides the AppName for all events sent to Sollavo. 
	/// This data is intended to provide the end-user with a useful identifier
	/// to understand what the metrics are for.
	/// </summary>
	public class AppNameEventDataProvider : NamedValueEventDataProvider
	{
		/// <summary>
		/// Private, so instances only come from Create.
		/// </summary>
		private AppNameEventDataProvider(string appName) : base("appname", appName) { }

		/// <summary>
		/// Creates the <see cref="AppNameEventDataProvider"/> with the given application name.
		/// </summary>
		/// <returns>
		/// Returns a new instance of the <see cref="AppNameEventDataProvider"/> with the given
		/// application name.
		/// </returns>
		public static IEventDataProvider Create(string appName)
		{
			return new AppNameEventDataProvider(appName);
		}
	}

	/// <summary>
	/// A data provider that provides the AppVersion for all events sent to Sollavo. 
	/// This data is intended to provide the end-user with a useful identifier
	/// to understand what the metrics are for and what version those metrics
	/// pertain to.
	/// </summary>
	public class AppVersionEventDataProvider : NamedValueEventDataProvider
	{
		/// <summary>
		/// Built once, when the type is first used. The version is the entry assembly's, not this
		/// library's.
		/// </summary>
		public static IEventDataProvider Default = Create();
		
		private AppVersionEventDataProvider(Version version) : base("appversion", version.ToString()) { }

		private static IEventDataProvider Create()
		{

			return new AppVersionEventDataProvider(Assembly.GetEntryAssembly().GetName().Version);
		}
	}

	public class ClientIdEventDataProvider : NamedValueEventDataProvider
	{
		/// <summary>
		/// The id stays an int in the event data; only the name is lower-cased.
		/// </summary>
		public ClientIdEventDataProvider(int clientid) : base("clientid", clientid)
		{
			
		}
	}

	public class ExeNameEventDataProvider : NamedValueEventDataProvider
	{
		/// <summary>
		/// The name is the entry assembly's simple name, without path or extension.
		/// </summary>
		public static IEventDataProvider Default = Create();

		private ExeNameEventDataProvider(string appName) : base("exename", appName) { }

		private static IEventDataProvider Create()
		{

			string exeName = Assembly.GetEntryAssembly().GetName().Name;
			return new ExeNameEventDataProvider(exeName);
		}
	}


	public class MachineNameEventDataProvider : NamedValueEventDataProvider
	{
		public static IEventDataProvider Default = Create();

		private MachineNameEventDataProvider(string machinename) : base("machinename", machinename) { }

		private static IEventDataProvider Create()
		{
			// Any failure to read the machine name gives a placeholder, so building Default never
			// throws from here.
			try
			{
				return new MachineNameEventDataProvider(Environment.MachineName);
			}
			catch
			{
			}

			return new MachineNameEventDataProvider("<UnableToResolveMachineName>");
		}
	}

	public class NamedValueEventDataProvider : IEventDataProvider
	{
		private readonly string _name;
		private readonly object _value;

		/// <summary>
		/// name must not be null, since ToLowerInvariant is called on it. The value keeps its own
		/// type; a Guid stays a Guid, not a string.
		/// </summary>
		public NamedValueEventDataProvider(string name, object value)
		{
			
			// this has to be a certain case for metrics to find it
			_name = name.ToLowerInvariant();
			_value = value;
		}

		/// <summary>
		/// Every call returns the same pair, because name and value are fixed at construction.
		/// </summary>
		public KeyValuePair<string, object> GetAdditionalData()
		{
			return new KeyValuePair<string, object>(_name, _value);
		}
	}

	public class MachineIdEventDataProvider : NamedValueEventDataProvider
	{
		public static IEventDataProvider Default = Create();

		private MachineIdEventDataProvider(Guid machineId) : base("machineid", machineId)
		{
		}

		private static IEventDataProvider Create()
		{
			try
			{
				// Any failure of the WMI lookup falls back to Guid.Empty instead of failing the
				// type initializer.
				return new MachineIdEventDataProvider(WmiReporter.GetComputerSystemProductUuid());
			}
			catch
			{
			}

			return new MachineIdEventDataProvider(Guid.Empty);
		}
	}

	public class SessionIdEventDataProvider : NamedValueEventDataProvider
	{
		/// <summary>
		/// One random id per load of this type, so events from one run share it and the next run
		/// gets a new one.
		/// </summary>
		public static IEventDataProvider Default = new SessionIdEventDataProvider();

		private SessionIdEventDataProvider() : base("sessionid", Guid.NewGuid())
		{
		}
	}
}
