using System;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// What happened to a document.
    /// </summary>
    [Flags]
    public enum DocumentChangeTypes
    {
        None = 0,
        Put = 1,
        Delete = 2
    }
}
