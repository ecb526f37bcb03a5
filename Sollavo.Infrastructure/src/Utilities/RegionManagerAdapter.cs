/*
 * Wraps a Prism region manager behind IRegionManagerEx. Regions is built once in the constructor
 * around the manager's collection, and view registration is forwarded to the manager.
 */
using System;

using Prism.Regions;

namespace Sollavo.Infrastructure.Utilities
{
    public class RegionManagerAdapter : IRegionManagerEx
    {
        public IRegionCollectionEx Regions { get; }
        private readonly IRegionManager _regionManager;

        public RegionManagerAdapter(IRegionManager regionManager)
        {
            this._regionManager = regionManager;
            this.Regions = new RegionCollectionAdapter(regionManager.Regions);
        }

        public IRegionManagerEx RegisterViewWithRegion(string regionName, Type viewType)
        {
            _regionManager.RegisterViewWithRegion(regionName, viewType);
            // Returns itself so registrations can be chained.
            return this;
        }
    }
}
