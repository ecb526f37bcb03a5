/*
 * Returns the item collection for the region named by the converter parameter from the dictionary
 * passed as the binding value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.IntelliForms.BaseModels.UI.Converters
{
  public class RegionNamesToItemsConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var regions = (Dictionary<String, ObservableCollection<object>>)value;
      var region = (String) parameter;
      // A missing region gets an empty collection stored in the dictionary itself, so later
      // lookups and other holders of the dictionary share that instance.
      if ( !regions.ContainsKey( region ) )
        regions.Add( region, new ObservableCollection< object >() );
      return regions[ region ];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
