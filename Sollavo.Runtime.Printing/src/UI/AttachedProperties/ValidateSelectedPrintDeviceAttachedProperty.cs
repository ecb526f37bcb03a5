/*
 * Lets XAML turn on a prompt for a Selector that lists print devices: setting the attached flag to
 * true subscribes a selection handler and false removes it. When the user moves the selection to
 * an outside device whose name contains PDF, a dialog offers three choices: switch to the device
 * matching IsBRASARENPdfPrinter, keep the choice, or go back to the previous device. The handler
 * is static and shared by every selector, and it finds its selector through the event sender.
 */
namespace Sollavo.Runtime.Printing.UI.AttachedProperties
{
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;

  using Sollavo.Runtime.Printing.Models;
  using Sollavo.Runtime.Printing.Properties;
  using Sollavo.Runtime.Windows;

  using Sollavo.UI.Wpf.UI;

  internal class ValidateSelectedPrintDeviceAttachedProperty
  {
    /// <summary>
    /// ValidateSelectedPrintDevice property backer
    /// </summary>
    public static readonly DependencyProperty ValidateSelectedPrintDeviceProperty = DependencyProperty.RegisterAttached("ValidateSelectedPrintDevice", typeof(bool), typeof(ValidateSelectedPrintDeviceAttachedProperty), new PropertyMetadata(false, AttachToSelectedDeviceChanged));

    /// <summary>
    /// Gets the value of the ValidateSelectedPrintDeviceProperty.
    /// </summary>
    /// <param name="selector">The selector whose ValidateSelectedPrintDeviceProperty should be read.</param>
    /// <returns>The desired ValidateSelectedPrintDeviceProperty</returns>
    public static bool GetValidateSelectedPrintDevice(Selector selector)
    {
      return (bool)selector.GetValue(ValidateSelectedPrintDeviceProperty);
    }

    /// <summary>
    /// Sets the value of the ValidateSelectedPrintDeviceProperty.
    /// </summary>
    /// <param name="selector">The object whose ValidateSelectedPrintDeviceProperty should be set.</param>
    /// <param name="value">The new ValidateSelectedPrintDeviceProperty</param>
    public static void SetValidateSelectedPrintDevice(Selector selector, bool value)
    {
      selector.SetValue(ValidateSelectedPrintDeviceProperty, value);
    }

    private static void AttachToSelectedDeviceChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
    {
      if (!(depObj is Selector printableItemSelector))
      {
        return;
      }

      // The change callback runs only when the value actually changes, so setting true again does
      // not add a second subscription.
      if ((bool)e.NewValue)
      {
        printableItemSelector.SelectionChanged += HandleSelectionChanged;
      }
      else
      {
        printableItemSelector.SelectionChanged -= HandleSelectionChanged;
      }
    }

    private static void HandleSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (!(sender is Selector printableItemSelector))
      {
        return;
      }

      // Prompt when an external "PDF" device is selected
      if (e.AddedItems.OfType<PrintDeviceItem>().Any(p => !p.PrintDevice.IsVirtualPdfInternalPrinter() && p.PrintDevice.Name.Contains("PDF")) && e.RemovedItems.Count > 0)
      {
        try
        {
          // First unsubscribe from the selection changed event and prompt
          printableItemSelector.SelectionChanged -= HandleSelectionChanged;
          var dialog = SimpleMessage.ShowDialog(
            Application.Current.GetCurrentActiveWindow(),
            Resources.PrintToPdfCaption,
            $"{Resources.PrintToPdfMessage}{System.Environment.NewLine}{System.Environment.NewLine}{Resources.PrintToPdfOptionMessage}",
            SollavoDialogIcons.Information,
            new[]
            {
              Resources.PrintToPdfUseBRASARENPdfButton,
              Resources.PrintToPdfContinueButton,
              Resources.PrintToPdfCancelButton
            });

          if (dialog == Resources.PrintToPdfUseBRASARENPdfButton)
          {
            // If no device matches, FirstOrDefault yields null and the selection is cleared.
            printableItemSelector.SelectedItem = printableItemSelector.Items.OfType<PrintDeviceItem>().FirstOrDefault(p => p.PrintDevice.IsBRASARENPdfPrinter());
          }
          else if (dialog == Resources.PrintToPdfCancelButton)
          {
            // Cancel restores the first previously selected device, and any other answer, such as
            // Continue, keeps the new selection.
            printableItemSelector.SelectedItem = e.RemovedItems.OfType<PrintDeviceItem>().FirstOrDefault();
          }
        }
        finally
        {
          // Resubscribing in finally keeps the prompt active even when the dialog throws.
          printableItemSelector.SelectionChanged += HandleSelectionChanged;
        }
      }
    }
  }
}
