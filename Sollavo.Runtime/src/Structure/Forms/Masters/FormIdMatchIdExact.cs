/*
 * Matches a candidate master id against a requested one. A requested Year of -1 accepts any year;
 * otherwise the years must be equal. Names compare ignoring case, a null requested Period or
 * Version accepts any, and a set Version must match exactly.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.Masters
{
    /// <summary>
    /// wildcard match against an exact id
    /// </summary>
    public class FormIdMatchIdExact : IWildcardFormMasterIdMatchRule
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
                        return candidateId.Version!.Value == id.Version!.Value;
                    }
                }

            }
            return false;
        }

    }
    
}
