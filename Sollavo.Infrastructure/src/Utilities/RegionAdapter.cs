/*
 * Wraps a Prism IRegion behind IRegionEx, forwarding Add, Remove and Activate to it and exposing
 * its Views directly; it keeps no state beyond the wrapped region.
 */
using System.Collections.Generic;

using Prism.Regions;

namespace Sollavo.Infrastructure.Utilities
{
    public class RegionAdapter : IRegionEx
    {
        private readonly IRegion _region;

        public RegionAdapter(IRegion region)
        {
            _region = region;
        }

        public void Remove(object view)
        {
            _region.Remove(view);
        }

        public void Add(object view)
        {
            _region.Add(view);
        }

        public void Activate(object view)
        {
            _region.Activate(view);
        }

        public IEnumerable<object> Views { get { return _region.Views; } }
    }
}
