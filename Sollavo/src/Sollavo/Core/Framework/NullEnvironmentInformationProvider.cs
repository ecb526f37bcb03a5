/*
 * Provider that collects nothing and returns an empty string from every property, not "Unknown".
 * It implements only the interface, so it has no activity id member.
 */
namespace Sollavo.Core.Framework
{
	public class NullEnvironmentInformationProvider : IEnvironmentInformationProvider
	{
		public string MachineName { get { return string.Empty; } }
		public string AppDomainName { get { return string.Empty; } }
		public string ProcessId { get { return string.Empty; } }
		public string ProcessName { get { return string.Empty; } }
		public string ThreadName { get { return string.Empty; } }
		public string ManagedThreadId { get { return string.Empty; } }
		public string EnvironmentDirectory { get { return string.Empty; } }
	}
}
