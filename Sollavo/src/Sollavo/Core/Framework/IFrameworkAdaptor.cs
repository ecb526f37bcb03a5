/*
 * Contracts: an adaptor yields an environment provider, whose string properties describe the
 * machine, process, app domain, thread and base directory.
 */
namespace Sollavo.Core.Framework
{
	public interface IEnvironmentInformationProvider
	{
		string MachineName { get; }
		string AppDomainName { get; }
		string ProcessId { get; }
		string ProcessName { get; }
		string ThreadName { get; }
		string ManagedThreadId { get; }
		string EnvironmentDirectory { get; }
	}

	public interface IFrameworkAdaptor
	{
		IEnvironmentInformationProvider GetEnvironmentInformationProvider();
	}
}
