/*
 * Forwards a Button's Click to the ICommand held in the Command dependency property, running it
 * through the sheet that owns the button's DataContext. It does not use the button's own command
 * binding. Attaching subscribes to Click and detaching unsubscribes, so the handler lives only
 * while the behavior is attached.
 */
using System.Windows;
using System.Windows.Controls;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public sealed class ButtonClickCommandBehavior : SheetViewModelBehaviorBase<WidgetElement, Button>
    {
        #region Overrides of Behavior

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click += AssociatedObject_Click;
        }

        /// <summary>
        /// SafeExecuteCommand returns without acting when the button's DataContext is not a
        /// WidgetElement, so such a button does nothing on click.
        /// </summary>
        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            // Buttons are different because it's not actually selected in grid or databased to it
            SafeExecuteCommand(Command, sender as Button);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Click -= AssociatedObject_Click;
        }

        #endregion

        #region Public Properties

        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command",
                typeof(System.Windows.Input.ICommand), typeof(ButtonClickCommandBehavior),
                new UIPropertyMetadata(null));
        #endregion
    }
}
