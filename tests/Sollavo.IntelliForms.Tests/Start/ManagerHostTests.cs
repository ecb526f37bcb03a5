using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Tests.Infrastructure;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// The start resolves each manager through Unity, which has MEF build it, and
    /// the manager's plugins ask their host for the manager while MEF is still filling its plugin
    /// list. The real managers build WPF objects, so PluginTests' manager stands in for them.
    /// </summary>
    public class ManagerHostTests
    {
        /// <summary>
        /// Another manager, as Client Forms is to the Profiles host.
        /// </summary>
        internal class OtherManager : PluginTests.TestManagerViewModel
        {
            public OtherManager(IUnityContainer container) : base(container) { }
        }

        [Export(PluginTests.Contract, typeof(IPlugin))]
        public class AskingPlugin : IPlugin
        {
            public static readonly List<object> Answers = new List<object>();

            public IDisposable Initialize(IPluginHost host)
            {
                Answers.AddRange(new object[] { host.Resolve<PluginTests.TestManagerViewModel>(), host.Resolve<ITopLevelManagerViewModel>(), host.Resolve<OtherManager>() });
                return null;
            }
        }

        [Fact]
        public void APluginAskingItsHostForTheManagerDuringCompositionGetsThatManager()
        {
            AskingPlugin.Answers.Clear();
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(PluginTests.TestManagerViewModel), typeof(AskingPlugin)));

            var manager = composition.Unity.Resolve<PluginTests.TestManagerViewModel>();

            Assert.Equal(new object[] { manager, manager, null }, AskingPlugin.Answers);
        }
    }
}
