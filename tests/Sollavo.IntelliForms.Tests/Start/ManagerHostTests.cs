using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// Issue 30, point 1: the start resolves each manager through Unity, which has MEF build it, and
    /// the manager's plugins ask their host for the manager while MEF is still filling its plugin
    /// list. The real managers build WPF objects, so a manager of this test stands in for them.
    /// </summary>
    public class ManagerHostTests
    {
        public const string Contract = "HostTestManager";

        public interface IHostManager : IPluginHost { }

        // Not public, so that test discovery does not read AddControlBinding's WPF signature.
        [Export]
        internal class HostManager : BaseManagerViewModel, IHostManager
        {
            [ImportingConstructor]
            public HostManager(IUnityContainer container) : base(container)
            {
                Plugins = new ObservableCollection<IPlugin>();
                InitializePlugins(this, Plugins);
            }

            [ImportMany(Contract, typeof(IPlugin))]
            public ObservableCollection<IPlugin> Plugins { get; private set; }

            public override string HelpKeyword => Contract;
            public override bool CanClose => true;
            public override ICommand CloseCommand => null;
            public override bool IsMenuVisible => true;
            public override bool IsToolbarVisible => true;
            public override string ContractName => Contract;
            public override string AutomationId => Contract;
        }

        /// <summary>
        /// Another manager, as Client Forms is to the Profiles host.
        /// </summary>
        [Export]
        internal class OtherManager : HostManager
        {
            [ImportingConstructor]
            public OtherManager(IUnityContainer container) : base(container) { }
        }

        [Export(Contract, typeof(IPlugin))]
        public class AskingPlugin : IPlugin
        {
            public static readonly List<object> Answers = new List<object>();

            public IDisposable Initialize(IPluginHost host)
            {
                Answers.AddRange(new object[] { host.Resolve<HostManager>(), host.Resolve<IHostManager>(), host.Resolve<OtherManager>() });
                return null;
            }
        }

        [Fact]
        public void APluginAskingItsHostForTheManagerDuringCompositionGetsThatManager()
        {
            AskingPlugin.Answers.Clear();
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(HostManager), typeof(OtherManager), typeof(AskingPlugin)));

            var manager = composition.Unity.Resolve<HostManager>();

            Assert.Equal(new object[] { manager, manager, null }, AskingPlugin.Answers);
        }
    }
}
