/*
 * WPF binding converter that looks up a command by name on an ICommandProvider, using the
 * binding's converter parameter as the name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace Sollavo.Infrastructure.Commands
{
    public class CommandProviderConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
        {
            if ( !(value is ICommandProvider provider) )
            {
                // Any bound value that is not a command provider converts to null.
                return null;
            }

            // A missing or non-string parameter becomes an empty command name.
            var commandName = parameter as string ?? String.Empty;
            return provider[commandName];
        }

        public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new NotImplementedException();
        }
    }
}
