/*
 * Declares navigation to a location given as a uniform id, and a three-valued NavigationResult of
 * success, failure or cancel. NavigateTo returns a bool rather than a NavigationResult, so callers
 * of it cannot tell failure from cancel.
 */
using Sollavo.Core;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;
using Sollavo.Core.IO;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI
{
    public interface IFormsetNavigationService
    {
        bool NavigateTo(IUniformId location);

    }

    public enum NavigationResult
    {
        Success,
        Failure,
        Cancel
    }
}
