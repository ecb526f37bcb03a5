/*
 * Decides, for each index in a cycle, whether a print area should print, by reading all indexes'
 * values at once as one column of a table. CycleForm stores the range and, inside one formset
 * batch update, writes a formula into the index number cell covering StartIndex to FinalIndex,
 * along with the cycle number. The base class's GetAllowPrint then routes to
 * ProcessPrintThesePages or ProcessPrintBox. These read column 1 of the print cell's table value,
 * or repeat a scalar value, and pass each string to ProcessCell. CycleForm must run before results
 * are enumerated, or logged index numbers start at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.IntelliForms.Printing.Cycling.CycleManagement
{
	/// <summary>
	/// Implementation of <see cref="ICycleManager"/> that fills 
	/// the index number cell with an array. This is the original
	/// technique for cycling.
	/// </summary>
	public class ArrayCycleManager : CycleManagerBase
	{
		private static readonly ILog Logger = LogFactory.Create(LogTypes.Printing);

		private readonly ICycleLogger _cycleLogger;
		/// <summary>
		/// Set by CycleForm and read only when ProcessCell's results are enumerated; while it is
		/// null, log entries use index 0 and the name "Unknown".
		/// </summary>
		private CycleRange _range;

		public ArrayCycleManager(ICycleLogger logger)
		{
			_cycleLogger = logger;
		}

		/// <summary>
		/// Returns a composite whose disposal reverses the index cell formula and the cycle number
		/// write, then requests a non-full formset update. Both writes are made inside the batch,
		/// which closes when the using block exits after the composite is built.
		/// </summary>
		public override IDisposable CycleForm(CycleRange cycle)
		{
			_range = cycle;

			_cycleLogger.AddCycleNumEntry(cycle.CycleNumName, cycle.Cycle);
			using (cycle.IndexNumCell.Formset.BatchUpdate())
			{
				return new System.Reactive.Disposables.CompositeDisposable
				{
					// Recalculate iteration num cell seeded with list of valid indexes:
					cycle.IndexNumCell.WriteCycleFormula(cycle.StartIndex, cycle.FinalIndex),
					cycle.WriteCycleNum(),
					// Restore the indexed cell to "normal" recalculation mode:
					System.Reactive.Disposables.Disposable.Create(() => cycle.IndexNumCell.Formset.Update(forceFullRecalc: false))
				};
			}
		}

		/// <summary>
		/// Row order stands for index order, with row 1 being StartIndex. Values are not trimmed,
		/// so "X " fails the exact "X" test in ProcessPrintBoxValue.
		/// </summary>
		private IEnumerable<string> Splice(ICell cell)
		{
			return cell.Value.AsTable
				.SelectColumn(column: 1)
				.Select(c => c.AsString);  // NOTE: no trim
		}

		/// <summary>
		/// If PrintThesePages is missing, every one of count cycles prints. A scalar value is
		/// repeated count times. A table yields one result per row, so the table length, not count,
		/// decides how many results come back. GetPageNumber throws first if printAreaId has the
		/// wrong format.
		/// </summary>
		protected override IEnumerable<bool> ProcessPrintThesePages(IForm form, string sheetName, string printAreaId, int count)
		{
			int page = GetPageNumber(printAreaId);

			var cell = form.GetCellByName("PrintThesePages");
			if (cell == null)
			{
				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("PrintThesePages not found for form {0}: using default '999' for all cycles", form.TableName);
				}
				return Enumerable.Repeat(true, count);
			}

			IEnumerable<string> values;
			if (!cell.Value.IsTable)
			{
				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("PrintThesePages for form {0}: '{1}' for all cycles", form.TableName, cell.Value);
				}
				values = Enumerable.Repeat(cell.Value.AsString, count);
			}
			else
			{
				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("PrintThesePages for form {0}: '{1}'", form.TableName, string.Join(", ", cell.Value.AsTable.SelectColumn(column: 1).WithIndex(1).Select(p => $"cycle {p.Key}: '{p.Value.AsString}'")));
				}
				values = Splice(cell);
			}

			// A value allows printing when its page specification selects all pages or lists this
			// area's page number.
			return ProcessCell(values,
				sheetName,
				"PrintThesePages",
				v => ProcessPrintThesePagesValue(v, page)
			);
		}

		/// <summary>
		/// Looks up the cell named printAreaId plus "PrintBox", e.g. "Wkst2PrintBox", and handles a
		/// missing, scalar or table value the same way ProcessPrintThesePages does.
		/// </summary>
		protected override IEnumerable<bool> ProcessPrintBox(IForm form, string sheetName, string printAreaId, int count)
		{
			string cellName = GetPrintBoxName(printAreaId);

			var cell = form.GetCellByName(cellName);
			if (cell == null)
			{
				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("{1} not found for form {0}: using default 'X' for all cycles", form.TableName, cellName);
				}
				return Enumerable.Repeat(true, count);
			}

			IEnumerable<string> values;
			if (!cell.Value.IsTable)
			{
				values = Enumerable.Repeat(cell.Value.AsString, count);

				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("{1} for form {0}: '{2}' for all cycles", form.TableName, cellName, cell.Value.AsString);
				}
			}
			else
			{
				values = Splice(cell);

				if (Logger.IsTraceEnabled)
				{
					Logger.Trace("{1} for form {0}: {2}", form.TableName, cellName,
						string.Join(", ",
							cell.Value.AsTable.SelectColumn(column: 1).WithIndex(1).Select(p => $"cycle {p.Key}: '{p.Value.AsString}'")
						)
					);
				}
			}

			return ProcessCell(values,
				sheetName,
				cellName,
				ProcessPrintBoxValue
			);
		}

		/// <summary>
		/// Lazy iterator: _range is read and log entries are written only when the result is
		/// enumerated. The counter runs from StartIndex, one step per value. For example, with
		/// StartIndex 5 and values "X", "", "X", it yields true, false, true and logs indexes 5 and
		/// 7.
		/// </summary>
		private IEnumerable<bool> ProcessCell(IEnumerable<string> values, string sheetName, string processedCellName, System.Func<string, bool> process)
		{
			var indexNum = _range?.StartIndex ?? 0;
			var indexNumName = _range?.IndexNumName ?? "Unknown";

			foreach (var value in values)
			{
				var shouldPrint = process(value);

				if (shouldPrint)
				{
					_cycleLogger.AddIndexNumEntry(indexNumName, indexNum, processedCellName, value, sheetName);
				}

				++indexNum;
				yield return shouldPrint;
			}
		}

		/// <summary>
		/// Nothing to when a cancel request comes.
		/// </summary>
		public override void RequestCancel()
		{
		}

	}
}
