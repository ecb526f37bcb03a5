/*
 * Adds a check that a product table entry's program code is in a fixed set of five codes; a null
 * entry never matches.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Authorization;

namespace ELDETEC.Integrations.ResearchAndLearning.Windows
{
    public static class ExtensionMethods
    {
        private static readonly HashSet<string> TppFullProgramCodes = new HashSet<string>
            {"798", "776", "777", "778", "779"};

        public static bool IsTppFull(this ProductTableEntry productTableEntry)
            => productTableEntry != null && TppFullProgramCodes.Contains(productTableEntry.ProgramCode);
    }
}
