using System;

namespace Sollavo.Core.Data
{
    /// <summary>
    /// What happened to an index; MapCompleted is raised when its results changed.
    /// </summary>
    [Flags]
    public enum IndexChangeTypes
    {
        None = 0,
        MapCompleted = 1
    }
}
