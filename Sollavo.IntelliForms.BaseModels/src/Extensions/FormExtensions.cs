/*
 * Decides whether a form is hidden by checking if its key name appears among the internal forms
 * that FormUtils derives from the repository.
 */
namespace Sollavo.IntelliForms.BaseModels.Extensions
{
    using System.Linq;

    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.Structure.Forms.Masters;

    using Utils;

    public static class FormExtensions
    {
        public static bool IsHidden(this IForm form, IFormMasterRepository formsRepo)
        {
            var internalForms = FormUtils.GetInternalForms(formsRepo);
            return internalForms.Any(f => f.Equals(form.FormKey.Name));
        }
    }
}
