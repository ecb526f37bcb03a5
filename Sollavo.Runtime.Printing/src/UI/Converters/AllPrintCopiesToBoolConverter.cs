/*
 * Binds one flag of an AllPrintCopyTypes value, held in a Variant, to a bool such as a check box
 * state. Convert remembers the full value, and ConvertBack sets or clears the parameter flag on
 * that remembered value. Convert must therefore run first on the same instance.
 */
namespace Sollavo.Runtime.Printing.UI.Converters
{
  using System.Globalization;
  using System.Windows.Data;

  using Sollavo.Core.Values;
  using Sollavo.Runtime.Printing.Preferences;

  internal class AllPrintCopiesToBoolConverter : IValueConverter
  {
    private AllPrintCopyTypes? _options;

    #region IValueConverter Members

    public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      _options = (AllPrintCopyTypes)((Variant)value).AsInt32;
      return _options.Value.HasFlag((AllPrintCopyTypes)parameter);
    }

    public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      if (!_options.HasValue)
      {
        throw new System.InvalidOperationException("Attempted to convert back before converting forward");
      }

      var flag = (AllPrintCopyTypes)parameter;
      if ((bool)value)
      {
        _options = _options.Value | flag;
      }
      else
      {
        // For example, a remembered value of 5 with parameter 4 and false gives 1.
        _options = (AllPrintCopyTypes)((int)_options.Value & ~(int)flag);
      }

      return Variant.CreateFromObject(_options);
    }

    #endregion
  }
}
