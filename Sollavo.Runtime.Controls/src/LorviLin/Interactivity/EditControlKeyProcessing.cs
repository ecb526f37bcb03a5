/*
 * Filters typed text in a sheet TextBox. Each PreviewTextInput is checked against the sheet's key
 * processing services for the bound cell, and text they reject is marked handled so it never
 * reaches the TextBox.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public class EditControlKeyProcessing : SheetViewModelBehaviorBase<EditableCellElement, TextBox>
    {
        #region Overrides of Behavior<FrameworkElement>

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
        }

        /// <summary>
        /// Expects the DataContext to be an EditableCellElement with a CellElement. It can be
        /// static because everything it needs comes from the sender.
        /// </summary>
        private static void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;

            var elem = GetViewModelElement(tb);
            var keyServices = elem.Sheet.Services.GetKeyProcessingServices();

            e.Handled = !keyServices.IsValid(elem.CellElement.BoundCell, e.Text);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            base.OnDetaching();
        }

        #endregion
    }
}
