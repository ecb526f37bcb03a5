namespace Sollavo.Runtime.Printing.UI.Converters
{
  using System.Globalization;
  using System.Windows.Data;

  using Sollavo.Core.Values;
  using Sollavo.Runtime.Printing.Preferences;

  /// <summary>
  /// One instance is shared by every checkbox bound through it, so they all read and write the same
  /// stored flag set.
  /// </summary>
  public class PrintCopyToBoolConverter : IValueConverter
  {
    /// <summary>
    /// Options for the converter
    /// </summary>
    private PrintCopyTypes? options = null;

    #region IValueConverter Members

    /// <summary>
    /// Convert a PrintCopyType to a boolean representation
    /// </summary>
    /// <param name="value">The print copy type</param>
    /// <param name="targetType">The system type (should be boolean)</param>
    /// <param name="parameter">A PrintCopyType</param>
    /// <param name="culture">The culture to use for formatting</param>
    /// <returns>A boolean indicating the presense of a PrintCopyType within the value</returns>
    public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      // Storing the whole value here is what lets ConvertBack rebuild it from a single checkbox
      // state.
      options = (PrintCopyTypes)((Variant)value).AsInt32;
      return options.Value.HasFlag((PrintCopyTypes)parameter);
    }

    /// <summary>
    /// Convert a boolean value to a PrintCopyType value
    /// </summary>
    /// <param name="value">A boolean value</param>
    /// <param name="targetType">The system type (should be boolean)</param>
    /// <param name="parameter">A PrintCopyType value</param>
    /// <param name="culture">The culture to use for formatting</param>
    /// <returns>A union of the original value with the PrintCopyType represented by the boolean value</returns>
    public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      // ConvertBack needs the full flag set, so it cannot run before WPF has called Convert at
      // least once.
      if (!options.HasValue)
      {
        throw new System.InvalidOperationException("Attempted to convert back before converting forward");
      }

      var flag = (PrintCopyTypes)parameter;
      if ((bool)value)
      {
        // A checked box adds its flag, for example 0b0001 | 0b0100 gives 0b0101, and the other
        // flags stay set.
        options = options.Value | flag;
      }
      else
      {
        options = (PrintCopyTypes)((int)options.Value & ~(int)flag);
      }

      // The result goes back to the source wrapped as a Variant, matching the Variant form Convert
      // reads.
      return Variant.CreateFromObject(options);
    }

    #endregion
  }
}
