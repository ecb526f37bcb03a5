/*
 * Event data describing a formset recalculation: the formset itself and flags for full, batch and
 * first recalculation, all set once in the constructor and read-only afterwards.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Active
{
    public class RecalculatedEventArgs : EventArgs
    {
        public IFormset Formset { get; private set; }

        public bool IsFullRecalc { get; private set; }

        public bool IsBatch { get; private set; }

        public bool IsFirstRecalc { get; private set; }

        /// <summary>
        /// When isFirstRecalc is omitted, it defaults to false.
        /// </summary>
        public RecalculatedEventArgs(IFormset formset, bool full, bool batch, bool isFirstRecalc = false)
        {
            Formset = formset;
            IsFullRecalc = full;
            IsBatch = batch;
            IsFirstRecalc = isFirstRecalc;
        }
    }
}
