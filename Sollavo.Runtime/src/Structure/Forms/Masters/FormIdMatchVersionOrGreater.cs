/*
 * Uses the same year, name and period rules as the exact match, but a set requested Version
 * accepts any candidate at that version or higher. Year -1 accepts any year, and a null Period or
 * Version accepts any. For example, requested version 3 matches candidates 3, 4 and 7 but not 2.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// wildcard match against an id where the version is greater than or equal to the specified version
    /// </summary>
    public class FormIdMatchVersionOrGreater : IWildcardFormMasterIdMatchRule
    {
        public bool Match(FormMasterId id, FormMasterId candidateId)
        {
            var isMatch = true;
            if (id.Year != -1)
            {
                if (candidateId.Year != id.Year) isMatch = false;
            }

            if (isMatch)
            {
                if (candidateId.Name.Equals(id.Name, StringComparison.OrdinalIgnoreCase))
                {
                    if (id.Period == null || candidateId.Period!.Value == id.Period!.Value)
                    {
                        if (id.Version == null) return true;
                        return candidateId.Version!.Value >= id.Version!.Value ;
                    }
                }

            }
            return false;
        }

    }
    
}
