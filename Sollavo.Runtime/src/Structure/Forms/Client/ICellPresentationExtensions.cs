/*
 * Decides whether a cell's presentation may be overridden.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    public static class ICellPresentationExtensions
    {
        public static bool CanOverride(this ICellPresentation cell)
        {
            // An unlocked cell can always be overridden. A locked cell can be overridden only when
            // developer mode is enabled in the current preferences.
            return cell.LockState != CellPresentationLockState.Locked ||
                   DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current);
        }
    }
}
