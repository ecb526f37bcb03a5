/*
 * Returns true when the bound OverrideConfirmationResult equals the parameter, which must be a
 * boxed OverrideConfirmationResult because unboxing needs the exact type; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
  public class OverrideConfirmationResultToBoolConverter : IValueConverter
  {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      return ( OverrideConfirmationResult ) value == ( OverrideConfirmationResult ) parameter;
    }



    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
