/*
 * Decides printability per cycle index by stepping the index number cell through each index,
 * recalculating, and recording each print cell's string value. CycleForm stores the range, writes
 * and logs the cycle number, then collects the form's print cells and caches their values for
 * every index. GetAllowPrint later replays those cached values; a cell that was not cached is
 * recalculated on demand by ItemizeCell. RequestCancel stops caching at the next index. Disposing
 * CycleForm's result clears the index cell's override and reverses the cycle number write.
 */
using System.Linq;
using System.Reactive.Disposables;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using System.Collections.Generic;
using System;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	/// <summary>
	/// Implementation of <see cref="ICycleManager"/> that steps
	/// the index number cell through each index and caches the
	/// resulting print cell values.
	/// </summary>
	public class IterationCycleManager : CycleManagerBase
	{
		readonly ICycleLogger _cycleLogger;
		CycleRange _range;
		/// <summary>
		/// One list per cached cell; list position k holds the value at StartIndex + k. It is
		/// replaced by each CacheCells call.
		/// </summary>
		Dictionary<ICell, List<IterationInfo>> _cellCache;
		/// <summary>
		/// Once set, the flag stays set for this instance, and the resolver reuses the instance for
		/// its form until FlushCache.
		/// </summary>
		bool _cancelRequested;

		private static readonly ILog Logger = LogFactory.Create(LogTypes.Printing);

		internal bool CancelRequested => _cancelRequested;

		public IterationCycleManager(ICycleLogger logger)
		{
			_cycleLogger = logger;
		}

		/// <summary>
		/// With no prefix, yields the PrintThesePages cell if it exists. Otherwise it probes
		/// prefix1PrintBox through prefix999PrintBox, e.g. "Wkst1PrintBox", and keeps only the
		/// cells that exist.
		/// </summary>
		private IEnumerable<ICell> GetCacheCells(IForm form, string prefix)
		{
			if (string.IsNullOrEmpty(prefix))
			{
				return form.GetCellByName("PrintThesePages")
					.Return()
					.WhereNotNull();
			}
			else
			{
				return Enumerable.Range(1, 999)
					.Select((i) => GetPrintBoxName($"{prefix}{i}"))
					.Select(form.GetCellByName)
					.WhereNotNull();
			}
		}

		/// <summary>
		/// Runs one recalculation per index, not per cell. For example, indexes 1 to 3 with two
		/// print boxes give 3 updates and 6 entries. When cancelled, it returns early and leaves
		/// shorter lists, so later lookups yield fewer results than the range length.
		/// </summary>
		private void CacheCells(IList<ICell> cells)
		{
			// one iteration info per displayed page per cell-of-interest (grid-cells-box)
			_cellCache = cells.ToDictionary(c => c, c => new List<IterationInfo>(_range.Length));

			for (var ctr = _range.StartIndex; ctr <= _range.FinalIndex; ++ctr)
			{
				// This check potentially saves MILLIONS of calculations...
				if (_cancelRequested) return;

				// The index cell stays at FinalIndex after the loop; CycleForm's disposable calls
				// ClearOverride on it.
				_range.IndexNumCell.Value = (RuntimeValue)ctr;
				_range.IndexNumCell.Formset.Update(forceFullRecalc: false);
				foreach (var cell in cells)
				{
					var info = new IterationInfo
					{
						PrintCellValue = cell.Value.AsString
					};

					var printCellIdentity = PrintContext.IdCell(cell);

					if(Logger.IsTraceEnabled)
					{
						Logger.Trace("Caching value [{0}]{1}!{2} ({3})='{4}' when: {5}={6}, {7}={8}", printCellIdentity.Item1, printCellIdentity.Item2, printCellIdentity.Item3, cell.GetCellName(), cell.Value, _range.CycleNumName, _range.CycleNumCell.Value, _range.IndexNumName, _range.IndexNumCell.Value);
					}

					info.IndexNumName = _range.IndexNumName;
					info.IndexNumValue = ctr;
					info.PrintCellName = printCellIdentity.Item3;
					info.PrintCellValue = cell.Value.AsString;

					_cellCache[cell].Add(info);
				}
			}

		}

		/// <summary>
		/// Cells outside the cache, such as a print box beyond the probed prefix names, are
		/// itemized again on every enumeration because their results are not stored.
		/// </summary>
		private IEnumerable<IterationInfo> CacheLookUp(ICell cell)
		{
			if (!_cellCache.TryGetValue(cell, out var iterationInfos))
			{
				return ItemizeCell(cell);
			}

			return iterationInfos;
		}

		/// <summary>
		/// Must run before GetAllowPrint is enumerated, because the lookups read _range and
		/// _cellCache. The cycle number is written before caching so that the cached values are
		/// calculated for this cycle.
		/// </summary>
		public override IDisposable CycleForm(CycleRange range)
		{
			_range = range;

			var writeCycleNumFormula = range.WriteCycleNum();

			_cycleLogger.AddCycleNumEntry(range.CycleNumName, range.Cycle);

			// New to cache cell contents:
			var cells = GetCacheCells(range.IndexNumCell.Parent.Parent, range.Prefix)
				.ToList();

			CacheCells(cells);

			return new CompositeDisposable()
			{
				Disposable.Create(() => range.IndexNumCell.ClearOverride()),
				writeCycleNumFormula
			};
		}

		/// <summary>
		/// Lazy: each step sets the index, recalculates, and then reads the cell, so every value
		/// comes from its own index's update.
		/// </summary>
		private IEnumerable<IterationInfo> ItemizeCell(ICell cell)
		{
			var cellName = PrintContext.IdCell(cell).Item3;

			for (var i = _range.StartIndex; i <= _range.FinalIndex; ++i)
			{
				_range.IndexNumCell.Value = (RuntimeValue)i;
				_range.IndexNumCell.Formset.Update(forceFullRecalc: false);

				var info = new IterationInfo
				{
					PrintCellValue = cell.Value.AsString,
					IndexNumName = _range.IndexNumName,
					IndexNumValue = i,
					PrintCellName = cellName
				};

				yield return info;
			}
		}

		/// <summary>
		/// Only printable entries are logged, using the name and value recorded when the entry was
		/// created.
		/// </summary>
		private IEnumerable<bool> ProcessCell(ICell cell, string sheetName, System.Func<string, bool> process)
		{
			foreach (var iinfo in CacheLookUp(cell))
			{
				var shouldPrint = process(iinfo.PrintCellValue);

				if (shouldPrint)
				{
					_cycleLogger.AddIndexNumEntry(iinfo.IndexNumName, iinfo.IndexNumValue, iinfo.PrintCellName, iinfo.PrintCellValue, sheetName);
				}

				yield return shouldPrint;
			}
		}


		/// <summary>
		/// If PrintThesePages is missing, count trues are returned. Otherwise there is one result
		/// per recorded index.
		/// </summary>
		protected override IEnumerable<bool> ProcessPrintThesePages(IForm form, string sheetName, string printAreaId, int count)
		{
			int page = GetPageNumber(printAreaId);

			var cell = form.GetCellByName("PrintThesePages");
			return cell != null
				? ProcessCell(cell, sheetName, v => ProcessPrintThesePagesValue(v, page))
				: Enumerable.Repeat(true, count);
		}

		protected override IEnumerable<bool> ProcessPrintBox(IForm form, string sheetName, string printAreaId, int count)
		{
			string printBoxName = GetPrintBoxName(printAreaId);

			var cell = form.GetCellByName(printBoxName);
			return cell != null
				? ProcessCell(cell, sheetName, ProcessPrintBoxValue)
				: Enumerable.Repeat(true, count);
		}

		public override void RequestCancel()
		{
			_cancelRequested = true;
		}

		/// <summary>
		/// Snapshot of one print cell at one index, used both for the print decision and for the
		/// log entry.
		/// </summary>
		class IterationInfo
		{
			public string IndexNumName { get; set; }
			public int IndexNumValue { get; set; }
			public string PrintCellName { get; set; }
			public string PrintCellValue { get; set; }
		}
	}
}
