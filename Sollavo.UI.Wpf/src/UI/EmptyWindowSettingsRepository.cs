/*
 * A window settings repository that stores nothing: Get returns an empty Optional for every name,
 * and Set discards its input.
 */
using Sollavo.Core;

namespace Sollavo.UI.Wpf.UI
{
    public class EmptyWindowSettingsRepository : IWindowSettingsRepository
    {
        #region IWindowSettingsRepository

        public Optional<WindowApplicationSettings> Get(string name)
        {
            return Optional<WindowApplicationSettings>.Empty;
        }

        public void Set(string name, WindowApplicationSettings settings)
        {
            // Do nothing
        }

        #endregion
    }
}
