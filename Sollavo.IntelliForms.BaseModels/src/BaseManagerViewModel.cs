namespace Sollavo.IntelliForms.BaseModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Windows;
    using System.Windows.Input;

    using Sollavo.IntelliForms.BaseModels.Interfaces;
    using Sollavo.IntelliForms.BaseModels.Plugins;

    using Unity;

    /// <summary>
    /// Base of the managers (client forms, blank forms, profiles). It is the host of their plugins:
    /// each plugin exported under the manager's contract, and each exported under
    /// <see cref="GlobalPluginsContract"/>, is initialized with the manager and adds its menu and
    /// toolbar items, key and control bindings and UI elements here, where the view binds them.
    /// </summary>
    public abstract class BaseManagerViewModel : BaseModel, ITopLevelManagerViewModel
    {
        public const string GlobalPluginsContract = "GlobalPlugins";

        private readonly IUnityContainer _container;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private PluginCommandNode _menuItemTree;
        private PluginCommandNode _toolBarTree;
        private string _title;

        protected BaseManagerViewModel(IUnityContainer container)
        {
            _container = container;
            _menuItemTree = new PluginCommandNode();
            _toolBarTree = new PluginCommandNode();
            KeyBindings = new ObservableCollection<IPluginCommand>();
            ControlBindings = new ObservableCollection<PluginControlBinding>();
            Regions = new Dictionary<string, ObservableCollection<object>>();
            GlobalPlugins = new ObservableCollection<IPlugin>();
        }

        /// <summary>
        /// The plugins that every manager hosts. MEF fills the collection after construction,
        /// so InitializePlugins follows its changes.
        /// </summary>
        [ImportMany(GlobalPluginsContract, typeof(IPlugin))]
        protected ObservableCollection<IPlugin> GlobalPlugins { get; private set; }

        public virtual string Title
        {
            get { return _title; }
            protected set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public abstract string HelpKeyword { get; }
        public abstract bool CanClose { get; }
        public abstract ICommand CloseCommand { get; }
        public abstract bool IsMenuVisible { get; }
        public abstract bool IsToolbarVisible { get; }
        public abstract string ContractName { get; }
        public abstract string AutomationId { get; }

        public PluginCommandNode MenuItemTree
        {
            get { return _menuItemTree; }
            set
            {
                _menuItemTree = value;
                OnPropertyChanged("MenuItemTree");
            }
        }

        public PluginCommandNode ToolBarTree
        {
            get { return _toolBarTree; }
            set
            {
                _toolBarTree = value;
                OnPropertyChanged("ToolBarTree");
            }
        }

        /// <summary>
        /// The commands that plugins bound to their shortcut keys; the view makes its input
        /// bindings from them.
        /// </summary>
        public ObservableCollection<IPluginCommand> KeyBindings { get; private set; }

        /// <summary>
        /// The commands that plugins bound to an event of a named control of the view.
        /// </summary>
        public ObservableCollection<PluginControlBinding> ControlBindings { get; private set; }

        /// <summary>
        /// The UI elements that plugins added, by region name ("MenuBarPlugins", "StatusBar",
        /// "ToolbarPlugins", "SheetBarPlugins"); the view reads them through
        /// RegionNamesToItemsConverter.
        /// </summary>
        public Dictionary<string, ObservableCollection<object>> Regions { get; private set; }

        /// <summary>
        /// Initializes the given plugins and the global plugins with host, now and as MEF adds
        /// them; a plugin taken out of either collection is disposed.
        /// </summary>
        protected void InitializePlugins(IPluginHost host, ObservableCollection<IPlugin> plugins)
        {
            _disposables.Add(FollowPlugins(host, plugins));
            _disposables.Add(FollowPlugins(host, GlobalPlugins));
        }

        private static IDisposable FollowPlugins(IPluginHost host, ObservableCollection<IPlugin> plugins)
        {
            var initialized = new List<KeyValuePair<IPlugin, IDisposable>>();

            Action<IEnumerable<IPlugin>> initialize = added =>
            {
                foreach (var plugin in added)
                {
                    initialized.Add(new KeyValuePair<IPlugin, IDisposable>(plugin, plugin.Initialize(host) ?? Disposable.Empty));
                }
            };
            Action<Func<IPlugin, bool>> dispose = removed =>
            {
                foreach (var entry in initialized.Where(e => removed(e.Key)).ToList())
                {
                    initialized.Remove(entry);
                    entry.Value.Dispose();
                }
            };

            NotifyCollectionChangedEventHandler changed = (sender, args) =>
            {
                if (args.Action == NotifyCollectionChangedAction.Reset)
                {
                    dispose(plugin => true);
                    initialize(plugins);
                    return;
                }

                if (args.OldItems != null)
                {
                    var oldItems = args.OldItems.Cast<IPlugin>().ToList();
                    dispose(oldItems.Contains);
                }

                if (args.NewItems != null)
                {
                    initialize(args.NewItems.Cast<IPlugin>());
                }
            };

            initialize(plugins);
            plugins.CollectionChanged += changed;

            return Disposable.Create(() =>
            {
                plugins.CollectionChanged -= changed;
                dispose(plugin => true);
            });
        }

        public IDisposable AddMenuItem(IPluginCommand command, double rank, params string[] path)
        {
            return MenuItemTree.Add(command, rank, path);
        }

        public IDisposable AddToolbarItem(IPluginCommand command, double rank, params string[] path)
        {
            return ToolBarTree.Add(command, rank, path);
        }

        public IDisposable AddKeyBinding(IPluginCommand command)
        {
            KeyBindings.Add(command);
            return Disposable.Create(() => KeyBindings.Remove(command));
        }

        public IDisposable AddControlBinding(string control, RoutedEvent ev, ICommand command, object commandParameter = null)
        {
            var binding = new PluginControlBinding(control, ev, command, commandParameter);
            ControlBindings.Add(binding);
            return Disposable.Create(() => ControlBindings.Remove(binding));
        }

        public IDisposable AddUiElement(string regionName, object element)
        {
            ObservableCollection<object> region;
            if (!Regions.TryGetValue(regionName, out region))
            {
                region = new ObservableCollection<object>();
                Regions.Add(regionName, region);
            }

            region.Add(element);
            return Disposable.Create(() => region.Remove(element));
        }

        /// <summary>
        /// The manager itself when asked for under its type or an interface of it (plugins ask while
        /// MEF is still filling its plugin lists, before the container could hand it out); another
        /// manager is not this host's, so none (ClientFormsAndProfilesManagerPlugin takes null
        /// for the profiles manager); anything else from the container.
        /// </summary>
        public T Resolve<T>()
        {
            if (this is T self)
                return self;
            if (typeof(BaseManagerViewModel).IsAssignableFrom(typeof(T)))
                return default(T);
            return _container.Resolve<T>();
        }

        public virtual void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// The views' input bindings: one key binding for each plugin command in
        /// <see cref="KeyBindings"/> that has a command and a shortcut key.
        /// </summary>
        public IEnumerable<InputBinding> CreateInputBindings()
        {
            return KeyBindings
                .Where(c => c.Command != null && c.ShortcutKey != null)
                .Select(c => new KeyBinding(c.Command, c.ShortcutKey) { CommandParameter = c.CommandParameter })
                .ToList();
        }
    }
}
