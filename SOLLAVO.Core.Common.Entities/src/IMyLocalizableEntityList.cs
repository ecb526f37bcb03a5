using System.Collections.Generic;

namespace SOLLAVO.Core.Common.Entities
{
    /// <summary>
    /// Callers should check IsLocalizable before relying on LocalizableColumns.
    /// </summary>
    public interface IMyLocalizableEntityList
    {
        /// <summary>
        /// Gets the names of the localizable columns
        /// </summary>
        List<string> LocalizableColumns { get; }

        /// <summary>
        /// Gets if its a localizable object
        /// </summary>
        bool IsLocalizable { get; }
    }
}
