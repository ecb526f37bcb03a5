/*
 * Pairs a sheet view description with the contexts it can be shown in. The constructor stores its
 * single primary context as a one-element array, and nothing reassigns it, so AvailableContexts
 * yields exactly one item.
 */
using Sollavo.Runtime.UniformIds;
using System.Collections.Generic;

namespace Sollavo.Runtime.UI.ViewModel
{
    public class AvailableSheetView : IAvailableSheetView
    {
        public AvailableSheetView(ISheetViewInfo viewInfo, IUniformId primaryContext)
        {
            _viewInfo = viewInfo;
            _availableContexts = new[] {primaryContext};
        }

        public ISheetViewInfo ViewInfo
        {
            get { return _viewInfo; }
        }

        public IEnumerable<IUniformId> AvailableContexts
        {
            get { return _availableContexts; }
        }

        private ISheetViewInfo _viewInfo;
        private IEnumerable<IUniformId> _availableContexts;
    }
}
