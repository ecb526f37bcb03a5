/*
 * Finds the laid-out cells bound to a uniform id, returning a sequence that may hold several.
 */
using System.Collections.Generic;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ILayedOutCellResolver
    {
        IEnumerable<LayedOutCell> FindCellsByBoundId(IUniformId id);
    }
}
