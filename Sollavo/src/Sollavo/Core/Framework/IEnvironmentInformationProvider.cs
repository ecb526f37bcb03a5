/*
 * Exposes details of the running machine, app domain, process and thread as strings, including
 * numeric ids such as the process id.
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
}
