using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Runtime.Printing.UI.Templates
{
    public class CustomTabContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Static, so templates registered once are shared by every selector instance for the
        /// process lifetime.
        /// </summary>
        private static readonly Dictionary<Type,DataTemplate> RegisteredTemplates = new Dictionary<Type,DataTemplate>();

        /// <summary>
        /// Collects and stores all tab content template defined by <paramref name="resolvers"/> with non-null content type,
        /// if template key is already registered, it won't be added again. 
        /// <example>
        /// 
        /// To declare print tab content template,
        /// 
        /// <code>
        /// <![CDATA[
        /// public class FillFormPrintTabTemplateResolver : IPrintTabTemplateResolver
        /// {
        ///     public KeyValuePair<Type,DataTemplate> ResolveContentTemplate()
        ///     {
        ///         return new KeyValuePair<Type, DataTemplate>(typeof(PrintTabWithFormsViewModel), new DataTemplate());
        ///     }
        /// }
        /// ]]>
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="resolvers">List of resolvers to resolve a data template based on a particular type</param>
        public static void RegisterTemplates(IEnumerable<IPrintTabTemplateResolver> resolvers)
        {
            // A null resolver list registers nothing instead of throwing.
            var templates = (resolvers ?? Enumerable.Empty<IPrintTabTemplateResolver>())
                .Select(r => r.ResolveContentTemplate());
            // The first template registered for a type wins; later duplicates, including
            // duplicates within the same call, are dropped, and null keys are skipped.
            RegisteredTemplates.AddRange(templates.Where(p => p.Key != null && !RegisteredTemplates.ContainsKey(p.Key)));
        }

        /// <summary>
        /// Template used if no content type matches in the <see cref="RegisteredTemplates"/>.
        /// </summary>
        public DataTemplate DefaultTemplate { get; set; }

        /// <summary>
        /// Selects a tab content data template based on the data type of the <paramref name="item"/>, if the selector doesn't find
        /// a matching data type, it returns <see cref="DefaultTemplate"/> instance.
        /// </summary>
        /// <param name="item">Viewmodel to select a content template for.</param>
        /// <param name="container">Data template container, e.g. the tab control.</param>
        /// <returns>Returns the tab content data template selected by the viewmodel type</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate value;
            // Matching is on the exact runtime type, so a subclass of a registered view model
            // falls back to DefaultTemplate; a null item also gets DefaultTemplate.
            return item != null && RegisteredTemplates.TryGetValue(item.GetType(), out value)
                ? value
                : DefaultTemplate;
        }
    }
}
