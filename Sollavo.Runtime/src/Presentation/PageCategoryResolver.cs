/*
 * Maps print-area ids to page categories and back. An id's first run of letters followed by digits
 * is looked up in a fixed table, and the reverse table is built from that same table on first use,
 * so the two directions stay consistent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.Runtime.Presentation
{
	public class PageCategoryResolver
	{
		/// <summary>
		/// Not anchored, so the first letters-then-digits run anywhere in the id is used: "Wkst12"
		/// gives group 1 "Wkst", while "Print" with no digits does not match.
		/// </summary>
		public static readonly Regex PrintAreaSeparator =
			new(@"([A-Za-z]+)(\d+)", RegexOptions.Compiled, Constants.RegexTimeout);

		private static readonly Dictionary<string, PageCategory> PrintAreaToCategory =
			new()
			{
				{ "Print", PageCategory.Page },
				{ "Wkst", PageCategory.Worksheet },
				{ "Stmt", PageCategory.Statement },
				{ "Rpt", PageCategory.Report },
				{ "ClientPrint", PageCategory.ClientDoc },
				{ "Detail", PageCategory.Detail }
			};
		
		private static Dictionary<PageCategory, string> _categoryToPrintArea = null;

		public static string PageCategoryToPrintArea(PageCategory pageCategory)
		{
			// Built once, on the first call, by inverting the forward table; this works only while
			// no two prefixes share a category.
			_categoryToPrintArea ??= PrintAreaToCategory
				.ToDictionary(v => v.Value, v => v.Key);

			// Categories with no prefix in the table, such as Unknown, yield the string "Unknown".
			if (!_categoryToPrintArea.TryGetValue(pageCategory, out var result))
				return "Unknown";

			return result;
		}

		public static PageCategory GetPageCategory(ISheetPrintArea printArea)
		{
			return PrintAreaToPageCategory(printArea);
		}

		public static PageCategory PrintAreaToPageCategory(ISheetPrintArea printArea)
		{
			if (printArea == null)
			{
				return PageCategory.Unknown;
			}
			var match = PrintAreaSeparator.Match(printArea.Id);
			if (!match.Success)
			{
				return PageCategory.Unknown;
			}
			// The lookup is case-sensitive, so "wkst3" resolves to Unknown.
			if (!PrintAreaToCategory.TryGetValue(match.Groups[1].Value, out var result))
			{
				return PageCategory.Unknown;
			}
			return result;
		}
	}
}
