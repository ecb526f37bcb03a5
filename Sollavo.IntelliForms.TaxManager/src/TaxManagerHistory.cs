/*
 * Holds one form and sheet pair as a comparable history entry.
 */
using System;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.TaxManager
{
    public class TaxManagerHistory : IEquatable<TaxManagerHistory>
    {
        public IIfFormViewModel Form { get; internal set; }

        public IIfSheetViewModel Sheet { get; internal set; }

        public bool Equals(TaxManagerHistory other)
        {
            if (other == null) return false;
            // Both properties are interface types, so == compares references and entries match
            // only for the same view model instances.
            return this.Form == other.Form &&
                   this.Sheet == other.Sheet;
        }
    }
}
