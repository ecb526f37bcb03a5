extern alias Runtime;

using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Sollavo.Brasaren.Updating.Server;
using Sollavo.Brasaren.Updating.Server.Storage.Csv;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Update;
using Runtime::Sollavo.Runtime.Download;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Start
{
    /// <summary>
    /// Issue 15, joined to the start: the Update plugin is composed among the plugins that every
    /// manager hosts, its Updater over the start's server list path, used forms and manifest
    /// change monitors.
    /// </summary>
    public class UpdateJoinTests
    {
        [Fact]
        public void UpdatePluginComposesAsAGlobalPluginOverTheStartsServices()
        {
            var update = typeof(Updater).Assembly;
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(Updater), typeof(UsedFormsProvider),
                typeof(ManifestChangeMonitorFactory), update.GetType("Sollavo.IntelliForms.Update.PeriodicUpdateChecker"),
                update.GetType("Sollavo.IntelliForms.Update.Plugins.UpdatePlugin")));
            // The start reads the installation's server list; here one is given in its place.
            composition.Unity.RegisterInstance<IServerInfo>(new ServerInfoAdapter(new CsvServerInfoRepository(
                new StringReader("Year,Server,ServerType\r\n2024,http://127.0.0.1:1/,Forms\r\n"))));

            var plugin = Assert.Single(composition.Mef.GetExportedValues<IPlugin>(BaseManagerViewModel.GlobalPluginsContract));
            Assert.Equal("UpdatePlugin", plugin.GetType().Name);
            Assert.IsType<Updater>(Assert.Single(composition.Ordered<IApplicationClosedListener>()).Value);
            Assert.Equal("PeriodicUpdateChecker", Assert.Single(composition.Ordered<IApplicationStartupListener>()).Value.GetType().Name);
        }
    }
}
