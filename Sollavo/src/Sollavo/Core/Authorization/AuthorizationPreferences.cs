using System.Collections.Generic;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// The preferences that hold what has been activated: the customer number of the accepted
    /// codes and the seeds of the installed programs.
    /// </summary>
    public static class AuthorizationPreferences
    {
        public static readonly MetadataKey ClientId = new MetadataKey
        {
            Name = "ClientId", IntrinsicType = typeof(string), PersistValue = true
        };

        public static readonly MetadataKey InstalledPrograms = new MetadataKey
        {
            Name = "InstalledPrograms", IntrinsicType = typeof(IEnumerable<Variant>), PersistValue = true
        };
    }
}
