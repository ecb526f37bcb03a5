/*
 * Treats two form layouts as equal when their names compare equal and their sheets match one by
 * one, in order, under the sheet comparer.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Extensions;

namespace Sollavo.Runtime.Presentation
{
    public class FormPresentationEqualityComparer : IEqualityComparer<IFormPresentation>
    {
        public static readonly FormPresentationEqualityComparer Default = new FormPresentationEqualityComparer();


        public bool Equals(IFormPresentation left, IFormPresentation right)
        {
            if (left.Name.ChainCompare(right.Name, "Name").Result != 0)
            {
                return false;
            }

            // SequenceEqual fails at the first sheet pair the sheet comparer rejects, and also
            // when one list is longer than the other.
            if (!left.Sheets.Items.SequenceEqual(right.Sheets.Items, SheetPresentationEqualityComparer.Default))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the number of sheets, which is the same for any two layouts that Equals finds equal.
        /// </summary>
        public int GetHashCode(IFormPresentation obj)
        {
            return obj.Sheets.Items.Count();
        }
    }
}
