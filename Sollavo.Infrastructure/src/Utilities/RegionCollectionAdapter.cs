/*
 * Wraps a Prism region collection behind IRegionCollectionEx.
 */
using Prism.Regions;

namespace Sollavo.Infrastructure.Utilities
{
    public class RegionCollectionAdapter : IRegionCollectionEx
    {
        private readonly IRegionCollection _regions;

        public RegionCollectionAdapter(IRegionCollection regions)
        {
            _regions = regions;
        }

        public IRegionEx this[string regionName]
        {
            get
            {
                // Lookup is left to Prism; the wrapper is not cached, so each read returns a new
                // adapter.
                return new RegionAdapter(_regions[regionName]);
            }
        }
    }
}
