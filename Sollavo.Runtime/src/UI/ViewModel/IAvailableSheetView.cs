/*
 * Pairs a sheet view description with the contexts it is available in.
 */
using System.Collections.Generic;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    public interface IAvailableSheetView
    {
        ISheetViewInfo ViewInfo { get; }
        IEnumerable<IUniformId> AvailableContexts { get; }
    }
}
