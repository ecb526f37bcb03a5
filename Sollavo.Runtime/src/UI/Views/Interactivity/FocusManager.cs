/*
 * Keeps a lock-guarded list of focusable items and marks one of them as wanting focus. Add and
 * Remove ignore null. SetFocus clears WantsFocus on every registered item, then sets it on the
 * item passed in, which does not have to be registered.
 */
using System.Collections.Generic;
using System.Linq;

using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    public class FocusManager
    {
        public void Add(IFocusable focusable)
        {
            if (focusable == null) {
                return;
            }

            lock (_focusable) {
                _focusable.Add(focusable);
            }
        }

        public void Remove(IFocusable focusable)
        {
            if (focusable == null) {
                return;
            }

            lock (_focusable) {
                // IndexOf then RemoveAt removes only the first occurrence, so an item added twice
                // stays registered once. Removing an unregistered item does nothing.
                int index = _focusable.IndexOf(focusable);
                if (index == -1) {
                    return;
                }
                _focusable.RemoveAt(index);
            }
        }

        public void SetFocus(IFocusable focusable)
        {
            lock (_focusable) {
                // Iterating a snapshot copy means a WantsFocus setter that calls Add or Remove on
                // this thread cannot invalidate the enumerator. The lock is re-entrant, so such a
                // call would not block.
                foreach (IFocusable item in _focusable.ToArray()) {
                    item.WantsFocus = false;
                }
                focusable.WantsFocus = true;
            }
        }

        /// <summary>
        /// Add does not check for duplicates. The list is also the lock object for all three
        /// methods.
        /// </summary>
        private readonly IList<IFocusable> _focusable = new List<IFocusable>();
    }
}
