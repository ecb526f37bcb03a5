/*
 * Exposes the formset view model held by an implementing object.
 */
namespace Sollavo.IntelliForms.BaseModels.Interfaces.Forms
{
    public interface IIfFormsetViewModelWrapper
    {
        IIfFormsetViewModel FormsetViewModel { get; }
    }
}
