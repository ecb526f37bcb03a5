using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;

namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// Provides a mechanism to trigger application processing at application startup.
    /// </summary>
    [Export(typeof (IApplicationStartupListener)), ExportMetadata("order", 2200)]
    public class ManualUpdatesCleaner : IApplicationStartupListener
    {
        /// <summary>
        /// Runs at startup with MEF order 2200, so it comes after listeners that have a lower order
        /// value, such as the periodic checker at 2000.
        /// </summary>
        private readonly IUpdater _updater;

        [ImportingConstructor]
        public ManualUpdatesCleaner(IUpdater updater)
        {
            _updater = updater;
        }

        /// <summary>
        /// Processes pending manual updates.  This is an MEF entry point.
        /// </summary>
        public async Task OnApplicationStartup()
        {
            // Startup waits for pending manual updates to finish before this listener completes.
            await _updater.ProcessManualUpdatesAsync();
        }
    }
}
