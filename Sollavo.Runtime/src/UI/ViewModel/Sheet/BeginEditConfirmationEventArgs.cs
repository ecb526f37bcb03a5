/*
 * Carries the answer to whether a cell may start editing, along with the cell's lock, override and
 * dev-mode state. Handlers can change the answer through the setter or the two settable flags.
 */
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class BeginEditConfirmationEventArgs
    {
        private bool _allowEdit = true;

        public BeginEditConfirmationEventArgs(bool allowEdit, CellPresentationLockState lockState, bool isOverridden, bool devModeEnabled)
        {
            IsEditAllowed = allowEdit;
            IsOverridden = isOverridden;
            LockState = lockState;
            DevModeEnabled = devModeEnabled;
        }

        public bool IsEditAllowed
        {
            get
            {
                // A locked cell reports false whatever was set, unless dev mode is on or
                // IgnoreLockedState is true; the stored _allowEdit value is left unchanged.
                if (!IgnoreLockedState && LockState == CellPresentationLockState.Locked && !DevModeEnabled)
                {
                    return false;
                }

                return _allowEdit;
            }
            set { _allowEdit = value; }
        }

        public bool IsOverridden { get; private set; }

        public CellPresentationLockState LockState { get; private set; }

        public bool DevModeEnabled { get; set; }

        public bool IgnoreLockedState { get; set; }
    }
}
