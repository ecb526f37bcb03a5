/*
 * Flattens plugin command groups into one list for a menu: groups without a caption are inlined as
 * their child nodes, and captioned groups stay as one item each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.BaseModels.UI.Converters
{
  public class MenuPluginNodeFlattener : IValueConverter
  {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      var nodeGroups = value as IEnumerable< PluginCommandNode >;
      if ( nodeGroups == null )
        return null;

      var items = new List< object >();
      foreach ( var nodeGroup in nodeGroups )
      {
        // An uncaptioned group is spread in place after a Separator unless the list is empty or
        // already ends in one; groups A (no caption), B (captioned), C (no caption) give A's
        // children, B, Separator, C's children.
        if ( String.IsNullOrEmpty( nodeGroup.Data.Caption ) )
        {
          if ( !items.IsEmpty() && !( items.Last() is Separator ) )
            items.Add( new Separator() );

          items.AddRange( nodeGroup );
        }
        else
          items.Add( nodeGroup );
      }
      return items;
    }



    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
