/*
 * Prints a set of form view models as one print document with the given name.
 */
using System.Collections.Generic;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.IntelliForms.Infrastructure.Services
{
    public interface IFormPrinter
    {
        void PrintForms(string printDocumentName, IEnumerable<IIfFormViewModel> forms);
    }
}
