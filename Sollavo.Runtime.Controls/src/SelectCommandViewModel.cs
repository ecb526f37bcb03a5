/*
 * Holds the command manager and the current selection for SelectCommandView. Changing the manager
 * announces both CommandManager and Items, so bindings re-read Items, which builds a fresh sorted
 * list from the manager's commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Controls
{
    public class SelectCommandViewModel : INotifyPropertyChanged
    {
        private Windows.SollavoCommandManager commandManager;
        public Windows.SollavoCommandManager CommandManager
        {
            get { return commandManager; }
            set
            {
                commandManager = value;
                OnPropertyChanged("CommandManager");
                // Items has no backing field, so this notification is what makes bound lists pick
                // up the new manager's commands.
                OnPropertyChanged("Items");
            }
        }

        public IEnumerable<CommandItem> Items
        {
            get
            {
                // With no manager the result is null rather than an empty list.
                if (CommandManager == null)
                {
                    return null;
                }

                // Each read creates a new collection holding one CommandItem per entry in
                // Commands, captioned by its key and sorted by caption.
                var commandItems = new SortableObservableCollection<CommandItem>();
                foreach (var kvp in CommandManager.Commands)
                {
                    var pType = CommandManager.Presentation.ContainsKey(kvp.Key);
                    commandItems.Add(new CommandItem { Caption = kvp.Key, Commands = kvp.Value });
                }
                commandItems.Sort(e => e.Caption);
                return commandItems;
            }
        }



        private Windows.SollavoCommandView selectedItem;
        private IEnumerable<Windows.SollavoCommandView> selectedItems;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        public Windows.SollavoCommandView SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public IEnumerable<Windows.SollavoCommandView> SelectedItems
        {
            get 
            { 
                return selectedItems; 
            }
            set
            {
                selectedItems = value;
                OnPropertyChanged("SelectedItems");
            }
        }
    }

}
