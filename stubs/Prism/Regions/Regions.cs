// A stand-in for Prism's region interfaces (library Prism, which no registry here serves): only
// the members that Sollavo.Infrastructure's region adapters call.
using System;
using System.Collections.Generic;

namespace Prism.Regions
{
    /// <summary>
    /// A named place in the shell that shows views.
    /// </summary>
    public interface IRegion
    {
        IEnumerable<object> Views { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);
    }

    /// <summary>
    /// The regions of a region manager, by name.
    /// </summary>
    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }
    }

    /// <summary>
    /// Holds the regions and the views registered for them.
    /// </summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Type viewType);
    }
}
