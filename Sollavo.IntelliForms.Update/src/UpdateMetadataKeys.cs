using System;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Update
{
    /// <summary>
    /// Preference keys of the Update plugin. Updates at start-up are off until the user turns them
    /// on; the menu and toolbar updates work either way.
    /// </summary>
    public static class UpdateMetadataKeys
    {
        /// <summary>
        /// The status bar binds to this key by its name, "LastSuccesfulUpdate".
        /// </summary>
        public static readonly MetadataKey<DateTime> LastSuccesfulUpdateKey = new MetadataKey<DateTime>("LastSuccesfulUpdate", DateTime.MinValue, true);

        /// <summary>
        /// The program version that last ran; empty until one is recorded.
        /// </summary>
        public static readonly MetadataKey<string> LastApplicationVersionKey = new MetadataKey<string>("LastApplicationVersion", "", true);

        public static readonly MetadataKey<bool> UpdateProgramOnStartUp = new MetadataKey<bool>("UpdateProgramOnStartUp", false, true);

        public static readonly MetadataKey<bool> UpdateFormsOnStartUp = new MetadataKey<bool>("UpdateFormsOnStartUp", false, true);

        /// <summary>
        /// Locks program updates, as an administrator may: the program update command then only
        /// reports the last known status.
        /// </summary>
        public static readonly MetadataKey<bool> DisableProgramUpdates = new MetadataKey<bool>("DisableProgramUpdates", false, true);
    }
}
