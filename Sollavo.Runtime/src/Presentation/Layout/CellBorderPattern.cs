/*
 * Holds a border's dash pattern as a list of drawn-or-blank segments with lengths, plus the length
 * after which that list repeats.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    class CellBorderPattern : ICellBorderPattern
    {
        public Dimension RepeatWidth { get; set; }

        public IList<Tuple<bool, Dimension>> Segments { get; set; }
    }
}
