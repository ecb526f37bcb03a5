/*
 * Serializable set of TinType kinds, with None as the zero default.
 */
using System;

namespace Sollavo.Core.Identity
{
    [Serializable]
    public enum TinType
    {
        None = 0,
        Ssn = 1,
        Ein = 2,
        Atin = 3,
        Etin = 4,
        Itin = 5
    }
}
