extern alias Runtime;

using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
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
    /// Joined to the start: the Update plugin is composed among the plugins that every
    /// manager hosts, its Updater over the start's server list path, used forms and manifest
    /// change monitors.
    /// </summary>
    public class UpdateJoinTests
    {
        /// <summary>
        /// Over the server list that the build puts in the program folder,
        /// where the start reads it. Its program check (the periodic checker's first) builds its own
        /// adapter over a reader that it closes at once; the stand-in's address has no update here.
        /// </summary>
        [Fact]
        public async Task UpdatePluginComposesAsAGlobalPluginOverTheStartsServices()
        {
            var update = typeof(Updater).Assembly;
            using var composition = new IntelliFormsComposition(new TypeCatalog(typeof(Updater), typeof(UsedFormsProvider),
                typeof(ManifestChangeMonitorFactory), update.GetType("Sollavo.IntelliForms.Update.PeriodicUpdateChecker"),
                update.GetType("Sollavo.IntelliForms.Update.Plugins.UpdatePlugin")));

            var plugin = Assert.Single(composition.Mef.GetExportedValues<IPlugin>(BaseManagerViewModel.GlobalPluginsContract));
            Assert.Equal("UpdatePlugin", plugin.GetType().Name);
            var updater = Assert.IsType<Updater>(Assert.Single(composition.Ordered<IApplicationClosedListener>()).Value);
            Assert.Equal("PeriodicUpdateChecker", Assert.Single(composition.Ordered<IApplicationStartupListener>()).Value.GetType().Name);

            var servers = composition.Unity.Resolve<IServerInfo>();
            Assert.Equal("http://127.0.0.1:5088/", servers.Server("2023", "https"));
            Assert.NotEmpty(servers.Servers("2023"));
            Assert.False(await updater.CheckForApplicationUpdatesAsync());
        }
    }
}
