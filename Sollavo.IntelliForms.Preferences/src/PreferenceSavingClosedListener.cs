/*
 * When the application closes, saves the preference repository on a thread-pool task and returns
 * that task so the caller can await the write.
 */
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;

namespace Sollavo.IntelliForms.Preferences
{
    /// <summary>
    /// Saves preferences when the app is closing
    /// </summary>
    [Export(typeof(IApplicationClosedListener))]
    internal class PreferenceSavingClosedListener : IApplicationClosedListener
    {
        private readonly 
            IPreferenceRepository _preferences;
        [ImportingConstructor]
        public PreferenceSavingClosedListener(IPreferenceRepository preferences)
        {
            _preferences = preferences;
        }
        
        public Task OnApplicationClosed()
        {
            // Save returns at once when nothing has changed since the last save.
            return Task.Run(() => _preferences.Save());
        }
    }
}
