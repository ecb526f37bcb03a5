/*
 * A view model that carries one settable reference to another view model.
 */
using Sollavo.Core.Model;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class Selection:ViewModelBase
    {
        public ViewModelBase ViewModel { get; set; }
    }
}
