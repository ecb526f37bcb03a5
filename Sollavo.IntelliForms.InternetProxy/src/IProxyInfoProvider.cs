/*
 * Contracts for looking up the proxy host and port in use, if any.
 */
namespace Sollavo.IntelliForms.InternetProxy
{
    public interface IProxyInfoProvider
    {
        IProxyServer ProxyServer { get; }
    }

    public interface IProxyServer
    {
        string Host { get; }
        int Port { get; }
    }
}
