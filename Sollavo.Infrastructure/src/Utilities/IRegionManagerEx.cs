/*
 * Registers view types with named regions and exposes the regions; registration returns the
 * manager, so calls can be chained.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Infrastructure.Utilities
{
    public interface IRegionManagerEx
    {
        IRegionManagerEx RegisterViewWithRegion( string regionName, Type viewType );

        IRegionCollectionEx Regions { get; }
    }
}
