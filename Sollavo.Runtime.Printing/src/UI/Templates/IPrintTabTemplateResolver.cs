/*
 * Supplies a print tab's DataTemplates, with content keyed by Type and header keyed by string.
 */
namespace Sollavo.Runtime.Printing.UI.Templates
{
    using System.Collections.Generic;
    using System.Windows;
    using Sollavo.Runtime.Printing.Models;

    public interface IPrintTabTemplateResolver
    {
        KeyValuePair<System.Type, DataTemplate> ResolveContentTemplate();
        KeyValuePair<string, DataTemplate> ResolveHeaderTemplate();
    }
}
