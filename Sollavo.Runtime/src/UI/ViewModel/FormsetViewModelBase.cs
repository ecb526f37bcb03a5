/*
 * Adds no members of its own to ViewModelBase.
 */
namespace Sollavo.Runtime.UI.ViewModel
{
    using Sollavo.Core.Model;

    public class FormsetViewModelBase : ViewModelBase
    {
    }
}
