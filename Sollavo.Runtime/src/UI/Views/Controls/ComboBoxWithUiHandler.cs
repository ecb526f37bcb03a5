/*
 * A DropList that registers itself with UiEventHandler as a combo box when constructed. TearDown
 * undoes that registration and clears bindings when the control is retired.
 */
namespace Sollavo.Runtime.UI.Views.Controls
{
    using System.Windows;
    using ViewModel.Sheet.Interactivity;
    using Views.Interactivity;

    public class ComboBoxWithUiHandler<THandlerContext> 
        : DropList
        where THandlerContext : class, ISupportUiEventHandler<THandlerContext>
    {
        public ComboBoxWithUiHandler()
            : base()
        {
            UiEventHandler<THandlerContext>.WireUp(this, HostedControlType.ComboBox);
        }

        public void TearDown()
        {
            UiEventHandler<THandlerContext>.TearDown(this, HostedControlType.ComboBox);
            this.ClearBindings();
        }
    }
}
