/*
 * Builds the display name of a printable item from a multi-binding: the view model's name, plus a
 * note in parentheses when approval is pending. If the first value is not a
 * PrintableItemViewModel, the second binding value is returned as the name.
 */
namespace Sollavo.Runtime.Printing.UI.Controls
{
  using System;
  using System.Globalization;
  using System.Windows.Data;

  using Sollavo.Runtime.Printing.Models;
  using Sollavo.Runtime.Printing.Properties;
  using Sollavo.Runtime.Printing.ViewModels;

  public class PrintableItemNameConverter : IMultiValueConverter
  {
    #region IMultiValueConverter Members

    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
    {
      var printableItem = value[0] as PrintableItemViewModel;
      if (printableItem == null)
      {
        return (string)value[1];
      }

      if (!printableItem.ApprovalPending)
      {
        return printableItem.Name;
      }
       
      // Use pending approval if the unapprovedText is empty or draft
      var unapprovedText = (printableItem.Item as IHasUnapprovedText)?.UnapprovedText;
      // For example, name Invoice with unapproved text Draft shows as Invoice followed by the
      // approval-pending resource text in parentheses.
      if (string.IsNullOrEmpty(unapprovedText) || unapprovedText == "Draft")
      {
        unapprovedText = Resources.ApprovalPendingText;
      }

      return $"{printableItem.Name} ({unapprovedText})";
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}
