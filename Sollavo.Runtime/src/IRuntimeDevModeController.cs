/*
 * Exposes read-only flags that switch on development mode runtime behaviour.
 */
namespace Sollavo.Runtime
{
    public interface IRuntimeDevModeController
    {
        bool IsDevModeEnabled { get; }

        bool AllowXlockedOverridePinkColor { get; }
    }
}
