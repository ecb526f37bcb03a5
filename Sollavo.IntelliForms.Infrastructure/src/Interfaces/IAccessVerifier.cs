/*
 * Contract for checking access to the saved-forms, selected-forms and data paths.
 */
using System.Collections.Generic;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IAccessVerifier
    {
        bool VerifyAccessToSavedFormsPath();
        IEnumerable<string> VerifyAccessToDataPaths();
        bool VerifyAccessToSelectedFormsPath();
    }
}
