using System.Collections.Generic;
using Sollavo.Metadata;

// Registers the key below by name, so that the stored states can be read back.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.BlankForms.Authorization.AuthorizationMetadataKeys))]

namespace Sollavo.IntelliForms.BlankForms.Authorization
{
    /// <summary>
    /// The preferences of what the signed-in account may use.
    /// </summary>
    public static class AuthorizationMetadataKeys
    {
        /// <summary>
        /// The states the user chose to activate; none until states are selected.
        /// </summary>
        public static readonly MetadataKey<IList<string>> InstalledStates =
            new MetadataKey<IList<string>>("InstalledStates", new List<string>(), cloneValue: states => states == null ? null : new List<string>(states));
    }
}
