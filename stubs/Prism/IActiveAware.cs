// A stand-in for Prism's IActiveAware (library Prism, which no registry here serves).
using System;

namespace Prism
{
    /// <summary>
    /// An object that knows whether it is the active one and says when that changes.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
