/*
 * Builds a start cell processor for a given formset view model.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    public interface IIfStartCellProcessorFactory
    {
        IIfStartCellProcessor Create(IIfFormsetViewModel formsetViewModel);
    }
}
