/*
 * Helpers over uniform ids: one wraps an id in a DeepLinkInfo, and the other reports whether a
 * non-null id's own segment lies on the DeepLink axis.
 */
using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;


namespace Sollavo.Runtime.UI.ViewModel
{
    public static class IUniformIdExtensions
    {
        public static DeepLinkInfo GetDeepLinkInfo(this IUniformId id)
        {
            return new DeepLinkInfo(id);
        }

        public static bool IsDeepLink(this IUniformId id)
        {
            return id != null && id.Segment.Axis == FormsetUniformIdAxis.DeepLink;
        }
    }
}
