using System;

namespace Sollavo.Core.Model
{
    /// <summary>
    /// Raised after a selectable item's IsSelected changed; IsSelected is the new value.
    /// </summary>
    public class IsSelectedChangedEventArgs : EventArgs
    {
        public IsSelectedChangedEventArgs(bool isSelected)
        {
            IsSelected = isSelected;
        }

        public bool IsSelected { get; private set; }
    }
}
