/*
 * Base for tree items whose IsExpanded change raises PropertyChanged, which
 * ExpandableReadonlyObservableList listens to in order to show or hide Children. The
 * self-referencing constraint keeps children of the same item type.
 */
using Sollavo.Core.Model;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Primitives.Expandables
{
    public class ExpandableItem<TChildren> : ViewModelBase, IExpandableItem<TChildren> where TChildren : ExpandableItem<TChildren>
    {
        private bool _isExpanded;

        public ICollection<TChildren> Children { get; protected set; }

        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Assigning the current value raises no notification.
                if (_isExpanded == value) return;
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

    }



}
