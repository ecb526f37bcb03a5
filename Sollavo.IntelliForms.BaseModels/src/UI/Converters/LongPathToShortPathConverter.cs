/*
 * Shortens a path string longer than 15 characters to its first segment, an ellipsis segment and
 * its last segment; ConvertBack throws.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using Sollavo.Core.Extensions;

namespace Sollavo.IntelliForms.BaseModels.UI.Converters
{
  public class LongPathToShortPathConverter : IValueConverter
  {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      var path = (String) value;
      if ( path != null )
        if ( path.Length > 15 )
        {
          // On Windows, C:\Users\me\docs\file.txt splits into five parts and becomes
          // C:\...\file.txt; paths of 15 characters or fewer, or with two parts or fewer, pass
          // through unchanged.
          var pathElements = path.Split( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar );
          if ( pathElements.Length > 2 )
            return pathElements[ 0 ] + Path.DirectorySeparatorChar + $"...{Path.DirectorySeparatorChar}"
                   +   pathElements.Last();
        }
      return path;
    }



    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
