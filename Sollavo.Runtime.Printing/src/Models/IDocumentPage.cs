/*
 * A page exposes its print options and its items, each paired with a WPF Point.
 */
using System.Collections.Generic;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    public interface IDocumentPage
    {
        PrintOptions PrintOptions { get; }
        IEnumerable<KeyValuePair<IPrintableItem, Point>> Items { get; }
    }
}
