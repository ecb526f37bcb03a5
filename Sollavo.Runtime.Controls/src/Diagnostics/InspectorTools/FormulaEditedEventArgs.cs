/*
 * Event data carrying a formula's text from before and after an edit, fixed at construction.
 */
using System;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools
{
    public class FormulaEditedEventArgs : EventArgs
    {
        public string OldFormula { get; private set; }
        public string NewFormula { get; private set; }

        /// <summary>
        /// Stores both strings as given, with no null or equality check.
        /// </summary>
        public FormulaEditedEventArgs(string oldFormula, string newFormula)
        {
            OldFormula = oldFormula;
            NewFormula = newFormula;
        }
    }
}
