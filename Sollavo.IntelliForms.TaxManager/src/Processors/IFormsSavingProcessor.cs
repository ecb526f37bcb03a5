using System.Collections.Generic;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.IntelliForms.TaxManager.Processors
{
    /// <summary>
    /// An object which is responsible for deciding
    /// how to save forms for a form set.
    /// </summary>
    public interface IFormsSavingProcessor
    {
        /// <summary>
        /// Saves the forms in <paramref name="formset"/>
        /// which are uncomplete and for which a document
        /// already exists.
        /// </summary>
        /// <param name="formset">The formset to save.</param>
        /// <param name="uncompleteStoredFormsModified">The forms which are currently uncomplete (and already saved).</param>
        public Task SaveUncompletedFormsAsync(IFormset formset, 
            IEnumerable<KeyValuePair<FormKey, IAsyncStoredForm>> uncompleteStoredFormsModified);

        /// <summary>
        /// Attempts to save completed forms.
        /// </summary>
        /// <param name="formset">The formset to save.</param>
        /// <param name="completeStoredFormsModified">The forms to save.</param>
        /// <returns>Whether or not it should continue saving other items.</returns>
        public Task<bool> TrySaveCompletedFormsAsync(IFormset formset,
            ICollection<KeyValuePair<FormKey, IAsyncStoredForm>> completeStoredFormsModified);
    }
}
