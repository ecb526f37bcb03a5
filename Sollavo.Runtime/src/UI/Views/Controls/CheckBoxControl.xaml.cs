/*
 * Declares a check box control that specializes its generic base for RichEditViewModel data
 * contexts.
 */
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.UI.Views.Controls
{
    public class CheckBoxControl : CheckBoxControlWithUiHandler<RichEditViewModel>
    {
        public CheckBoxControl()
        {
        }
    }
}
