/*
 * Creates a formset view model for a given year.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    public interface IIfFormsetViewModelFactory
    {
        IIfFormsetViewModel CreateFormsetViewModel(int year);
    }
}
