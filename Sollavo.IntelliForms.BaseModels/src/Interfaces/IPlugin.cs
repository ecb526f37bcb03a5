/*
 * Initializes a plugin against a host and returns a disposable.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System;

    public interface IPlugin
    {
        IDisposable Initialize(IPluginHost host);
    }
}
