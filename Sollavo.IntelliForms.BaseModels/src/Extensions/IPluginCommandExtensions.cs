/*
 * Sets a plugin command's image from a relative pack URI string by wrapping a BitmapImage in a WPF
 * Image element, then returns the same command so calls can be chained.
 */
namespace Sollavo.IntelliForms.BaseModels.Extensions
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    using Sollavo.IntelliForms.BaseModels.Interfaces;

    public static class IPluginCommandExtensions
    {
        public static IPluginCommand SetImageFromPackUri(this IPluginCommand pluginCommand, string uri)
        {
            pluginCommand.Image = new Image
            {
                Source = new BitmapImage(new Uri(uri, UriKind.Relative))
            };
            return pluginCommand;
        }
    }
}
