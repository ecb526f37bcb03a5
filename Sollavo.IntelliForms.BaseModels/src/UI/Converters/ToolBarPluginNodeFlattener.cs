/*
 * Flattens plugin command groups into one list for a toolbar, inlining every group's nodes with a
 * Separator between groups.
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
  public class ToolBarPluginNodeFlattener : IValueConverter
  {
    public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
    {
      var nodeGroups = value as IEnumerable< PluginCommandNode >;
      if ( nodeGroups == null )
        return null;

      var items = new List< object >();
      foreach ( var nodeGroup in nodeGroups )
      {
        // No separator goes before the first group or after one already present, so groups [a],
        // [], [b] give a, Separator, b, and an empty last group leaves a trailing separator.
        if ( !items.IsEmpty() && !( items.Last() is Separator ) )
          items.Add( new Separator() );

        EnumerableEx.ForEach( nodeGroup, items.Add );
      }
      return items;
    }



    public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
    {
      throw new NotImplementedException();
    }
  }
}
