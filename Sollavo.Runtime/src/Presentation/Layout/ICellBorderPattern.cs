/*
 * Describes a repeating border pattern as a repeat width plus segments, each pairing a flag with a
 * dimension.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ICellBorderPattern
    {
        Dimension RepeatWidth { get; }
        IList<Tuple<bool, Dimension>> Segments { get; }
    }
}
