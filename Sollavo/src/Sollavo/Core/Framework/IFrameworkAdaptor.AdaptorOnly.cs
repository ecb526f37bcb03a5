/*
 * Hands out the provider of machine, process and thread details through one adaptor method.
 */
namespace Sollavo.Core.Framework
{
    public interface IFrameworkAdaptor
    {
        IEnvironmentInformationProvider GetEnvironmentInformationProvider();
    }
}
