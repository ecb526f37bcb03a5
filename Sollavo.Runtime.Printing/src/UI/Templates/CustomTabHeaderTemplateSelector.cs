using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.Runtime.Printing.UI.Templates
{
	public class CustomTabHeaderTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Static and keyed by copy name, so every header selector shares the same registrations.
		/// </summary>
		private static readonly Dictionary<string,DataTemplate> RegisteredTemplates = new Dictionary<string,DataTemplate>();

		/// <summary>
		/// Collects and stores all tab header template defined by <paramref name="resolvers"/> with non-null unique template key,
		/// if template key is already registered, it won't be added again. 
		/// <example>
		/// 
		/// To declare print tab header template,
		/// 
		/// <code>
		/// <![CDATA[
		/// public class FillFormPrintTabTemplateResolver : IPrintTabTemplateResolver
		/// {
		///     public KeyValuePair<string,DataTemplate> ResolveHeaderTemplate()
		///     {
		///         return new KeyValuePair<string, DataTemplate>("fillform", new DataTemplate());
		///     }
		/// }
		/// ]]>
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="resolvers">List of resolvers to resolve a data template based on a template key</param>
		public static void RegisterTemplates(IEnumerable<IPrintTabTemplateResolver> resolvers)
		{
			var templates = (resolvers ?? Enumerable.Empty<IPrintTabTemplateResolver>())
				.Select(r => r.ResolveHeaderTemplate());
			// Skips null keys and keeps the first template per key, so a later resolver cannot
			// override an earlier one.
			RegisteredTemplates.AddRange(templates.Where(p => p.Key != null && !RegisteredTemplates.ContainsKey(p.Key)));
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Only CopyItemViewModel items are looked up, by CopyName; a null CopyName throws in
			// TryGetValue.
			if (item is CopyItemViewModel vm && RegisteredTemplates.TryGetValue(vm.CopyName,out var value))
			{
				return value;
			}

			// Unmatched items get the base selector's result rather than a default template.
			return base.SelectTemplate(item,container);
		}
	}
}
