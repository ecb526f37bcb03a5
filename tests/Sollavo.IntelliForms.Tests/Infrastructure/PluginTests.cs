/*
 * Checks that a manager view model built through the joined Unity and MEF containers initializes
 * the plugins exported under its own contract and under the global contract, passing itself as
 * host. Each plugin adds menu items, toolbar items and UI elements through the host, and these
 * land in the manager's MenuItemTree, ToolBarTree and Regions, ordered by rank. Each plugin
 * returns a CompositeDisposable that undoes its additions, so disposing the manager removes
 * everything except the manager's own entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Input;
using Sollavo.Infrastructure.MefUnityIntegration;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Infrastructure
{
    /// <summary>
    /// A manager built through the joined containers initializes the plugins
    /// exported under its contract and under "GlobalPlugins", with itself as host, and what they
    /// add lands in the trees and regions its view binds.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// Used both as the export contract of ToolsPlugin and as the manager's ContractName, which
        /// HelpPlugin records.
        /// </summary>
        public const string Contract = "TestManager";

        // Not public, so that test discovery does not read AddControlBinding's WPF signature.
        [Export]
        internal class TestManagerViewModel : BaseManagerViewModel
        {
            [ImportingConstructor]
            public TestManagerViewModel(IUnityContainer container) : base(container)
            {
                // The collection exists before InitializePlugins; MEF's later [ImportMany] fills
                // this same instance rather than replacing it.
                Plugins = new ObservableCollection<IPlugin>();
                InitializePlugins(this, Plugins);
                // The manager's own menu item at rank 1; it is the only item left after disposal.
                AddMenuItem(null, 1, "TopMenu", "_File");
            }

            /// <summary>
            /// Imports only the plugins under Contract; HelpPlugin, exported under the global
            /// contract, still receives this manager as its host.
            /// </summary>
            [ImportMany(Contract, typeof(IPlugin))]
            public ObservableCollection<IPlugin> Plugins { get; private set; }

            public override string HelpKeyword => "Test Manager";
            public override bool CanClose => true;
            public override ICommand CloseCommand => null;
            public override bool IsMenuVisible => true;
            public override bool IsToolbarVisible => true;
            public override string ContractName => Contract;
            public override string AutomationId => Contract;
        }

        public class Clock { }

        [Export(Contract, typeof(IPlugin))]
        public class ToolsPlugin : IPlugin
        {
            /// <summary>
            /// Lists each host that called Initialize; the test expects exactly one, the manager.
            /// </summary>
            public readonly List<IPluginHost> Hosts = new List<IPluginHost>();
            public Clock Resolved;

            public IDisposable Initialize(IPluginHost host)
            {
                Hosts.Add(host);
                // Clock is not registered anywhere; Unity can still build a concrete class, and
                // the host passes the request through.
                Resolved = host.Resolve<Clock>();
                // Disposing this undoes all four additions at once, which is what the manager's
                // Dispose relies on.
                return new CompositeDisposable(
                    host.AddMenuItem(null, 3, "TopMenu", "_Tools"),
                    host.AddMenuItem(null, 1, "TopMenu", "_Tools", "_Options"),
                    host.AddToolbarItem(null, 2, "default", "tools"),
                    host.AddUiElement("StatusBar", "ready"));
            }
        }

        /// <summary>
        /// Exported under the global contract, so it attaches to any manager; Contracts records
        /// which manager called it.
        /// </summary>
        [Export(BaseManagerViewModel.GlobalPluginsContract, typeof(IPlugin))]
        public class HelpPlugin : IPlugin
        {
            public readonly List<string> Contracts = new List<string>();

            public IDisposable Initialize(IPluginHost host)
            {
                Contracts.Add(host.ContractName);
                return new CompositeDisposable(
                    host.AddMenuItem(null, 2, "TopMenu", "_Help"),
                    host.AddToolbarItem(null, 1, "default", "help"),
                    host.AddUiElement("StatusBar", "help"));
            }
        }

        [Fact]
        public void PluginsOfTheManagerAndGlobalPluginsFillItsTrees()
        {
            var unity = new UnityContainer();
            var mef = MefCreationExtension.RegisterCatalog(unity,
                new TypeCatalog(typeof(TestManagerViewModel), typeof(ToolsPlugin), typeof(HelpPlugin)));

            var manager = unity.Resolve<TestManagerViewModel>();
            var tools = mef.GetExportedValues<IPlugin>(Contract).OfType<ToolsPlugin>().Single();
            var help = mef.GetExportedValues<IPlugin>(BaseManagerViewModel.GlobalPluginsContract).OfType<HelpPlugin>().Single();

            // One entry only, so the manager initialized ToolsPlugin exactly once.
            Assert.Equal(new IPluginHost[] { manager }, tools.Hosts);
            Assert.NotNull(tools.Resolved);
            Assert.Equal(new[] { Contract }, help.Contracts);

            // The menu and toolbar groups come out by rank, as the flatteners read them.
            Assert.Equal(new[] { "_File", "_Help", "_Tools" }, manager.MenuItemTree["TopMenu"].Select(n => n.Key));
            // The extra path segment nests _Options under _Tools; its rank 1 orders it among
            // _Tools' children only.
            Assert.NotNull(manager.MenuItemTree["TopMenu"]["_Tools"]["_Options"]);
            // Toolbar ranks are help 1 and tools 2, so help comes first even though ToolsPlugin
            // added its item first.
            Assert.Equal(new[] { "help", "tools" }, manager.ToolBarTree["default"].Select(n => n.Key));
            // Regions keep the order in which elements were added, and ToolsPlugin's element came
            // before HelpPlugin's.
            Assert.Equal(new object[] { "ready", "help" }, manager.Regions["StatusBar"]);
        }

        [Fact]
        public void DisposingTheManagerTakesBackWhatItsPluginsAdded()
        {
            var unity = new UnityContainer();
            // The MEF container is not needed here, so the return value is dropped.
            MefCreationExtension.RegisterCatalog(unity, new TypeCatalog(typeof(TestManagerViewModel), typeof(ToolsPlugin), typeof(HelpPlugin)));
            var manager = unity.Resolve<TestManagerViewModel>();

            manager.Dispose();

            // Only the manager's own _File stays; both plugins' menu items are removed.
            Assert.Equal(new[] { "_File" }, manager.MenuItemTree["TopMenu"].Select(n => n.Key));
            // The whole "default" group goes away and reads as null, while the StatusBar region
            // remains as an empty list.
            Assert.Null(manager.ToolBarTree["default"]);
            Assert.Empty(manager.Regions["StatusBar"]);
        }
    }
}
