using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// Boundary Interface to encapsulate consumers from requiring the Prism.Regions.IRegionCollection interface.
    /// </summary>
    public interface IRegionCollectionEx
    {
        /// <summary>
        /// Looks up a region by name.
        /// </summary>
        IRegionEx this [ string regionName ] { get; }
    }
}
