/*
 * Supplies a form-type filter section with an array of form entity types and mutable lists of type
 * strings for 1099 and W2 forms.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Taxes.UI.QueryableFilterStack
{
    #region interface

    public interface IFormTypeFilterSectionModifier
    {
        FormEntityType[] FormEntityTypes { get; }
        List<string> TypesFor1099 { get; }
        List<string> TypesForW2 { get; }
    }

    #endregion
}
