/*
 * A bare view model base for forms, with no behaviour added.
 */
using Sollavo.Core.Model;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.UI.ViewModel
{
    public class FormViewModelBase : ViewModelBase
    {
        public FormViewModelBase()
        {
        }
    }
}
