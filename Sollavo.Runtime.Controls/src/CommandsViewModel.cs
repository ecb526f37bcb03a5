/*
 * Builds, for a command manager, three bindable lists of presentation items (toolbars, menus and
 * context menus), where each item pairs a scope path with the commands shown under it. It also
 * keeps a property list for editing the selected command. Each list getter lazily creates its
 * collection, subscribes to the matching presentation type's CommandViewAdded event and merges in
 * any scopes not yet present, so every read both updates and returns the same instance. Manager
 * and scope events then call Refresh, which re-reads and sorts each list by scope, or Purge, which
 * drops the item for a removed command view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Core.Collections;
using Sollavo.Runtime.Controls.Properties;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
    public class CommandsViewModel : ICommandViewSelector, INotifyPropertyChanged
    {
        private SollavoCommandManager _commandManager;
        /// <summary>
        /// Created on the first read of the matching getter and reused afterwards; Refresh and
        /// Purge cast the getter result back to this type, so the getter must keep returning this
        /// same collection.
        /// </summary>
        private SortableObservableCollection<PresentationTypeItem> _toolBarItems;
        private SortableObservableCollection<PresentationTypeItem> _menuItems;
        private SortableObservableCollection<PresentationTypeItem> _contextMenuItems;

        private object _selectedItem;
        private SollavoCommandView _selectedCommand;

        /// <summary>
        /// Joins a parent scope and a child command name in GetScope; scope "File" and a command
        /// named "Recent" give "File | Recent".
        /// </summary>
        private string _bucketDelimiter = " | ";

        /// <summary>
        /// Cleared and refilled by SetSelectedItemProperties on every SelectedCommand assignment;
        /// the instance itself never changes, so bindings to SelectedControlProperties stay
        /// attached to it.
        /// </summary>
        private SortableObservableCollection<CommandPresentationProperty> _properties = new SortableObservableCollection<CommandPresentationProperty>();

        /// <summary>
        /// The shared presentation entries below are reused across selections; each one has its
        /// Command filled in once, the first time a command is selected.
        /// </summary>
        private CommandPresentationProperty _separatorPresentationProperty = new CommandPresentationProperty { DefaultValue = "---", IsEditable = false, IsSeparator = true };
        private CommandPresentationProperty _resetCommandPresentationProperty = new CommandPresentationProperty { DefaultValue= Resources.StrReset, IsEditable = false };
        private CommandPresentationProperty _defaultStylePresentationProperty = new CommandPresentationProperty { DefaultValue = Resources.StrDefaultStyle, IsEditable = false, PresentationStyle = CommandPresentationStyle.DefaultStyle };
        private CommandPresentationProperty _textOnlyPresentationProperty = new CommandPresentationProperty { DefaultValue = Resources.StrTextOnly, IsEditable = false, PresentationStyle = CommandPresentationStyle.TextOnly };
        private CommandPresentationProperty _textOnlyInMenusPresentationProperty = new CommandPresentationProperty { DefaultValue = Resources.StrTextOnlyInMenus, IsEditable = false, PresentationStyle = CommandPresentationStyle.TextOnlyInMenu };
        private CommandPresentationProperty _imageAndTextPresentationProperty = new CommandPresentationProperty { DefaultValue = Resources.StrImageAndText, IsEditable = false, PresentationStyle = CommandPresentationStyle.ImageAndText };
        private CommandPresentationProperty _imageOnlyPresentationProperty = new CommandPresentationProperty { DefaultValue = Resources.StrImageOnly, IsEditable = false, PresentationStyle = CommandPresentationStyle.ImageOnly };


        /// <summary>
        /// Only subscribes to manager events here; no list is built until Toolbars, Menus or
        /// ContextMenus is first read.
        /// </summary>
        public CommandsViewModel(SollavoCommandManager commandManager)
        {
            _commandManager = commandManager;

            _commandManager.PresentationBindingsUpdated += CommandManager_PresentationBindingsUpdated;
            _commandManager.PresentationBindingsRemoved += CommandManager_PresentationBindingsRemoved;
        }

        /// <summary>
        /// Expects the removed command view to arrive as the Value of a ValueRoutedEventArgs; Purge
        /// returns at once on a null value.
        /// </summary>
        void CommandManager_PresentationBindingsRemoved(object sender, RoutedEventArgs e)
        {
            var args = e as ValueRoutedEventArgs<SollavoCommandView>;
            Purge(args.Value);
        }

        void CommandManager_PresentationBindingsUpdated(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Gets an item that holds toolbar scopes
        /// </summary>
        public IEnumerable<PresentationTypeItem> Toolbars
        {
            get
            {
                if (_toolBarItems == null) { _toolBarItems = new SortableObservableCollection<PresentationTypeItem>(); }
                return GetPresentationTypeItems(_toolBarItems, CommandPresentationType.Toolbar);
            }
        }

        /// <summary>
        /// Gets an item that holds menu scopes
        /// </summary>
        public IEnumerable<PresentationTypeItem> Menus
        {
            get
            {
                if (_menuItems == null) { _menuItems = new SortableObservableCollection<PresentationTypeItem>(); }
                return GetPresentationTypeItems(_menuItems, CommandPresentationType.Menubar);
            }
        }

        /// <summary>
        /// Gets an item that holds context menu scopes
        /// </summary>
        public IEnumerable<PresentationTypeItem> ContextMenus
        {
            get
            {
                if (_contextMenuItems == null) { _contextMenuItems = new SortableObservableCollection<PresentationTypeItem>(); }
                return GetPresentationTypeItems(_contextMenuItems, CommandPresentationType.ContextMenu);
            }
        }

        private IEnumerable<PresentationTypeItem> GetPresentationTypeItems(SortableObservableCollection<PresentationTypeItem> items, CommandPresentationType commandPresentationType)
        {
            // When the manager has no scope registered for this presentation type, the collection
            // is returned unchanged, so an empty list is a normal result.
            if (_commandManager.PresentationOfPresentationType.ContainsKey(commandPresentationType))
            {
                var pType = _commandManager.PresentationOfPresentationType[commandPresentationType];
                // Hooked before merging so that command views added to this scope later trigger a
                // Refresh.
                Register(pType);
                AddItems(items, pType);
            }
            return items;
        }

        /// <summary>
        /// Merges each top-level scope of the presentation type into items. A scope already present
        /// keeps its item and original Commands, but its children are still walked so that new
        /// submenus are picked up; reading a getter twice therefore adds nothing new.
        /// </summary>
        private void AddItems(SortableObservableCollection<PresentationTypeItem> items, PresentationTypeScope pType)
        {
            foreach (var entry in pType.ScopeCommandViews)
            {
                var topLevelItem = items.FirstOrDefault(a => a.Scope == entry.Source1);
                if (topLevelItem == null)
                {
                    topLevelItem = new PresentationTypeItem { IsVisible = true, Scope = entry.Source1, Commands = entry.Source2 };
                    items.Add(topLevelItem);
                }
                AddChildItems(topLevelItem, items);
            }
        }

        /// <summary>
        /// Recursively adds a nested item for every command that has child items, or that is
        /// neither a separator nor backed by a command and so acts as a container. The nested scope
        /// is the parent scope, the delimiter and the command name.
        /// </summary>
        private void AddChildItems(PresentationTypeItem parentItem, SortableObservableCollection<PresentationTypeItem> items)
        {
            foreach (var cmd in parentItem.Commands)
            {
                if (cmd.Items.Count() > 0 || (cmd.Command == null && !cmd.IsSeparator))
                {
                    var scope = GetScope(parentItem.Scope, cmd);
                    // An existing item matches only if both its scope and its Commands reference
                    // equal this command's, so two containers with the same name but different
                    // child lists each get their own item.
                    var topLevelItem = items.FirstOrDefault(a => a.Scope == scope && a.Commands == cmd.Items);
                    if (topLevelItem == null)
                    {
                        topLevelItem = new PresentationTypeItem { IsVisible = true, Scope = scope, Element = cmd, Commands = cmd.Items };
                        items.Add(topLevelItem);
                    }
                    AddChildItems(topLevelItem, items);
                }
            }
        }

        private void Register(PresentationTypeScope pType)
        {
            if (pType != null)
            {
                // Removing before adding keeps exactly one handler attached, even though every
                // getter read calls Register again.
                pType.CommandViewAdded -= pType_CommandViewAdded;
                pType.CommandViewAdded += pType_CommandViewAdded;
            }
        }

        private void pType_CommandViewAdded(object sender, EventArgs<PresentationTypeScope.CommandViewAddedEventArgs> e)
        {
            Refresh();
        }

        /// <summary>
        /// Each getter call first merges any newly added scopes; the cast then recovers the backing
        /// collection so it can be sorted in place by scope string, which places "File | Recent"
        /// directly after "File".
        /// </summary>
        private void Refresh()
        {
            (Menus as SortableObservableCollection<PresentationTypeItem>).Sort(a => a.Scope);
            (Toolbars as SortableObservableCollection<PresentationTypeItem>).Sort(a => a.Scope);
            (ContextMenus as SortableObservableCollection<PresentationTypeItem>).Sort(a => a.Scope);
        }

        /// <summary>
        /// Removes at most one item per list, the first whose Element is the removed view;
        /// top-level items carry no Element and are never matched. The cast in the loop holds
        /// because each getter returns its backing collection.
        /// </summary>
        private void Purge(SollavoCommandView cmdView)
        {
            if (cmdView == null) { return; }
            foreach (SortableObservableCollection<PresentationTypeItem> scopeTypeList in new[] { Menus, Toolbars, ContextMenus})
            {
                var commandItem = scopeTypeList.FirstOrDefault(a => a.Element == cmdView);
                if (commandItem != null)
                {
                    scopeTypeList.Remove(commandItem);
                }
            }
        }

        /// <summary>
        /// Maps a presentation type to its list; any other type yields null.
        /// </summary>
        private IEnumerable<PresentationTypeItem> GetItemsList(CommandPresentationType type)
        {
            switch (type)
            {
                case CommandPresentationType.ContextMenu:
                    return ContextMenus;
                case CommandPresentationType.Menubar:
                    return Menus;
                case CommandPresentationType.Toolbar:
                    return Toolbars;
            }
            return null;
        }

        public string BucketDelimiter => _bucketDelimiter;

        private string GetScope(string currentScope, SollavoCommandView command)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}", currentScope, _bucketDelimiter, command.Name);
        }

        /// <summary>
        /// Gets or sets the selected item
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Raises the change notification on every set, even when the value is unchanged.
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// Gets or sets the selected command
        /// </summary>
        public SollavoCommandView SelectedCommand
        {
            get
            {
                return _selectedCommand;
            }
            set
            {
                // Assigning a command rebuilds SelectedControlProperties for it; assigning null
                // leaves only the shared style and reset entries.
                _selectedCommand = value;
                SetSelectedItemProperties(value);
            }
        }

        /// <summary>
        /// Gets the available control properties for the selected command
        /// </summary>
        public IEnumerable<CommandPresentationProperty> SelectedControlProperties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Sets the selected command properties, and displays the contextually correct items.
        /// </summary>
        /// <param name="value"></param>
        private void SetSelectedItemProperties(SollavoCommandView value)
        {
            // Resulting order: the editable entry for value when it is not null, then reset,
            // default style, text only, image and text, image only.
            _properties.Clear();
            if (value != null)
            {
                //Add the reference to the command view
                _properties.Add(new CommandPresentationProperty { CommandView = value, IsEditable = true });
            }

            // Commands are created lazily and stored on the shared entries, so later selections
            // reuse the same command objects, each built with this view model and the manager
            // rather than with a particular command view.
            if(_resetCommandPresentationProperty.Command == null)
            {
                _resetCommandPresentationProperty.Command = new ResetCommandCommand(this, _commandManager);
            }
            if (_defaultStylePresentationProperty.Command == null)
            {
                _defaultStylePresentationProperty.Command = new PresentationStyleCommand(this, CommandPresentationStyle.DefaultStyle, _commandManager);
            }
            if (_textOnlyPresentationProperty.Command == null)
            {
                _textOnlyPresentationProperty.Command = new PresentationStyleCommand(this, CommandPresentationStyle.TextOnly, _commandManager);
            }
            if (_imageAndTextPresentationProperty.Command == null)
            {
                _imageAndTextPresentationProperty.Command = new PresentationStyleCommand(this, CommandPresentationStyle.ImageAndText, _commandManager);
            }
            if (_imageOnlyPresentationProperty.Command == null)
            {
                _imageOnlyPresentationProperty.Command = new PresentationStyleCommand(this, CommandPresentationStyle.ImageOnly, _commandManager);
            }

            _properties.Add(_resetCommandPresentationProperty);
            _properties.Add(_defaultStylePresentationProperty);
            _properties.Add(_textOnlyPresentationProperty);
            _properties.Add(_imageAndTextPresentationProperty);
            _properties.Add(_imageOnlyPresentationProperty);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
