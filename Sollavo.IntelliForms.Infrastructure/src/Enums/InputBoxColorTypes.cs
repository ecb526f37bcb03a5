using Sollavo.Core.Preferences;

namespace Sollavo.IntelliForms.Infrastructure.Enums
{
    /// <summary>
    /// Explicit values keep stored preference numbers stable; do not renumber.
    /// </summary>
    public enum InputBoxColorTypes
    {
        /// <summary>
        /// The underscore marks the access key letter.
        /// </summary>
        [AccessText("_Lemon")]
        Lemon = 0,
        [AccessText("Li_me")]
        Lime = 1,
        [AccessText("_Violet")]
        Violet = 2,
        [AccessText("_Rose")]
        Rose = 3,
        [AccessText("_Peach")]
        Peach = 4,
        [AccessText("_Yellow")]
        Yellow = 5,
        /// <summary>
        /// The system's own input box colour, the preference's default.
        /// </summary>
        [AccessText("_System")]
        SYSTEM = 6
    }
}
