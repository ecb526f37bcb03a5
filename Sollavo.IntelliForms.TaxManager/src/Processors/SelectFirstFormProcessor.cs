/*
 * Makes the first shown form active when forms open. Forms the context marks to ignore by table
 * name are dropped, the rest are mapped to their form views, and forms with no view are skipped.
 * The view with the lowest DisplayOrder becomes active, and if none remains, the active view is
 * left as it was.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.IntelliForms.TaxManager.Processors
{
    [Export(typeof (IFormsOpenedProcessor))]
    internal class SelectFirstFormProcessor : IFormsOpenedProcessor
    {
        private readonly SelectFirstFormProcessorContext _selectFirstFormProcessorContext;

        [ImportingConstructor]
        public SelectFirstFormProcessor(SelectFirstFormProcessorContext context)
        {
            _selectFirstFormProcessorContext = context;
        }

        public Task ProcessAsync(IIfFormsetViewModel formsetViewModel, IForm[] forms)
        {
            // Deferred, so HasFormToIgnore runs per form only as the chain below enumerates.
            var filteredForms = forms.Where(f => !_selectFirstFormProcessorContext.HasFormToIgnore(formsetViewModel.Formset, f.FormKey.TableName));

            var firstVisibleFormVm = filteredForms.Select(f => formsetViewModel.GetFormView(f.FormKey))
                                                  .WhereNotNull()
                                                  .OrderBy(m => m.DisplayOrder)
                                                  .FirstOrDefault();

            if(firstVisibleFormVm != null)
            {
                formsetViewModel.ActiveFormView = firstVisibleFormVm;
            }
            return Task.FromResult(0);
        }
    }
}
