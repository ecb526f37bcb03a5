/*
 * Initialises a preference updater with the repository it works on.
 */
namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferenceUpdater
    {
        void Init(IPreferenceRepository preferenceRepository);
    }
}
