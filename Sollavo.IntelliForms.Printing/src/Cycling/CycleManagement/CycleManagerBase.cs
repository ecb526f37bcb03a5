/*
 * Shared logic for both cycle managers. GetAllowPrint picks the page-list path or the print-box
 * path from the print area id, and the subclass supplies one string per cycle index. The helpers
 * here turn each string into a print decision. Page specifications are built once per distinct
 * string and kept for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Presentation;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	/// <summary>
	/// Abstraction that performs the mechanics of cycling.
	/// </summary>
	public abstract class CycleManagerBase : ICycleManager
	{
		public abstract IDisposable CycleForm(CycleRange range);

		protected abstract IEnumerable<bool> ProcessPrintThesePages(IForm form, string sheetName, string printAreaId, int count);
		protected abstract IEnumerable<bool> ProcessPrintBox(IForm form, string sheetName, string printAreaId, int count);

		/// <summary>
		/// Returns one bool per cycle index. cycle.Length is passed only as the count used when the
		/// print cell is missing or holds a scalar. Ids beginning "Print" or "ClientPrint" take the
		/// PrintThesePages path; any other id, e.g. "Wkst2", takes the print box path.
		/// </summary>
		public IEnumerable<bool> GetAllowPrint(IForm form, string sheetName, string printAreaId, CycleRange cycle)
		{
			return IsForPrintThesePages(printAreaId)
				? ProcessPrintThesePages(form, sheetName, printAreaId, cycle.Length)
				: ProcessPrintBox(form, sheetName, printAreaId, cycle.Length);
		}

		protected bool IsForPrintThesePages(string printArea)
		{
			return printArea.StartsWith("Print") || printArea.StartsWith("ClientPrint");
		}

		/// <summary>
		/// Parses the second capture group of PageCategoryResolver.PrintAreaSeparator as an int. It
		/// throws ArgumentException when the regex does not match.
		/// </summary>
		protected static int GetPageNumber(string printRange)
		{
			var match = PageCategoryResolver.PrintAreaSeparator.Match(printRange);
			if (!match.Success)
				throw new ArgumentException($"PrintRange {printRange} does not match expected format (ie Print1, Wkst2, etc.)");

			return int.Parse(match.Groups[2].Value);
		}

		/// <summary>
		/// The same specification string always returns the same PageSelection instance, so a value
		/// repeated across many cycles is built only once.
		/// </summary>
		protected PageSelection GetPageSelection(string specification)
		{
			if (!_pageSelectionCache.TryGetValue(specification, out var pageSelection))
			{
				pageSelection = new PageSelection { PagesSpecification = specification };
				_pageSelectionCache[specification] = pageSelection;
			}

			return pageSelection;
		}

		protected bool ProcessPrintThesePagesValue(string value, int page)
		{
			var pageSelection = GetPageSelection(value);
			return pageSelection.AllPages || pageSelection.Pages.Contains(page);
		}

		protected string GetPrintBoxName(string printRange)
		{
			return $"{printRange}PrintBox";
		}

		/// <summary>
		/// Exact, case-sensitive comparison: "x", "X " and empty all return false.
		/// </summary>
		protected bool ProcessPrintBoxValue(string value)
		{
			return value == "X";
		}

		public abstract void RequestCancel();

		/// <summary>
		/// Keyed by the raw, untrimmed specification string; entries are never removed.
		/// </summary>
		readonly Dictionary<string /* specification*/, PageSelection> _pageSelectionCache = new Dictionary<string, PageSelection>();
	}
}
