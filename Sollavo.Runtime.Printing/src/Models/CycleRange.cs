/*
 * Finds the numbered cycles a form defines through named cells and exposes each one as a range of
 * start and final index values. Cell names are built from an optional prefix, a base name and the
 * cycle number, and the number is left out for cycle 1. GetCycles calls GetCycle for cycle 1, 2
 * and so on, and stops at the first cycle that lacks any of StartNum, TotNum or IndexNum, or whose
 * start or total is not numeric. A found range can write its cycle number into its prefix's
 * CycleNum cell for the span of a using block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.Structure;
using Sollavo.Runtime.Structure.Forms;
using Range = Sollavo.Core.Range;

namespace Sollavo.Runtime.Printing.Models
{
    [DebuggerDisplay("{DebugOutput}")]
    public class CycleRange
    {
        public string DebugOutput
        {
            get
            {
                return string.Format("CycleRange: Prefix:{3}, Cycle: {0}, Start: {1}, Last: {2}", Cycle, StartIndex, FinalIndex, _prefix);
            }
        }

        private static readonly ILog _logger = LogFactory.Create(LogTypes.General);
        /// <summary>
        /// Builds a cell name from prefix, base name and cycle. For cycle 1 the number is passed as
        /// null, which String.Format renders as empty, so prefix Wkst gives WkstStartNum for cycle
        /// 1 and WkstStartNum2 for cycle 2; a null prefix also renders as empty.
        /// </summary>
        private static readonly Func<string, string, int, string> _nameFactory = (p, n, c) => String.Format("{0}{1}{2}", p, n, c != 1 ? c as int? : null);
        private static readonly Func<string, string, string> _nameFactorySansCycle = (p, n) => String.Format("{0}{1}", p, n);
        /// <summary>
        /// Prefixes searched by GetOverridenCycleCells; the empty one matches unprefixed names.
        /// </summary>
        private static readonly string[] CyclePrefixes = new[] { "", "Wkst", "Stmt", "Rpt" };
        /// <summary>
        /// Base names in the order NameIndex expects: start, total, index.
        /// </summary>
        private static readonly string[] _names = new[] { "StartNum", "TotNum", "IndexNum" };
        private const string _cycleNumName = "CycleNum";
        private const string _cycleModeName = "CycleMode";
        private readonly string _prefix;

        /// <summary>
        /// How many cells per cycle we expect.
        /// </summary>
        private static readonly Range<int> _rangeInvalidCellCount = Range.Create(0, 3, false, false);

        /// <summary>
        /// Lazily yields consecutive cycles from 1, and a missing cycle ends the sequence, so if
        /// cycle 2 is absent, cycle 3 is never looked up even when its cells exist.
        /// </summary>
        public static IEnumerable<CycleRange> GetCycles(IForm form, string prefix = null)
        {
            int cycle = 1;
            CycleRange range;
            do
            {
                range = GetCycle(form, cycle++, prefix);
                if (range != null)
                {
                    yield return range;
                }
            } while (range != null);
        }

        /// <summary>
        /// Collects the CycleNum cell of each known prefix plus the IndexNum cell of every cycle
        /// under each prefix, regardless of which prefix a particular range uses.
        /// </summary>
        public static IEnumerable<ICell> GetOverridenCycleCells(IForm form)
        {
            var cycleOverrides = CyclePrefixes
                .Select(prefix => form.GetCellByName(_nameFactorySansCycle(prefix, _cycleNumName)))
                .WhereNotNull();

            int cycle = 1;
            IEnumerable<ICell> forPrefix;
            // The loop ends after the first cycle for which no prefix has an IndexNum cell.
            do
            {
                // ToList is needed because the lambda reads the loop variable cycle; a deferred
                // query would only be evaluated after the loop, with cycle at its final value.
                forPrefix = CyclePrefixes
                    .Select(prefix => form.GetCellByName(_nameFactory(prefix, _names[(int)NameIndex.Index], cycle)))
                    .Where(cell => cell != null)
                    .ToList();

                cycleOverrides = cycleOverrides.Concat(forPrefix);
                cycle++;
            } while (forPrefix.Any());

            return cycleOverrides;
        }

        public static CycleRange GetCycle(IForm form, int cycle, string prefix = null)
        {
            // Keeps only the names that resolve to a cell, in _names order, so when all three
            // exist their positions match NameIndex.
            var cycleNames = _names.Select(
                n => new NamedCell(n, form.GetCellByName(_nameFactory(prefix, n, cycle))))
                .Where(i => i.Cell != null)
                    .ToList();

            // The count of found names is tested against the range 0 to 3 built above, with both
            // flags false; a count inside it is logged as an error listing the defined and the
            // missing names, and the method then continues to the check below.
            if (_rangeInvalidCellCount.IsInRange(cycleNames.Count))
            {
                _logger.Error("Form: {0} defines names: {1} for cycle {2} but is missing {3}",
                             form.MasterName,
                             cycleNames.Select(c => c.Name).Aggregate((x, y) => x + ", " + y),
                             cycle,
                             _names.Except(cycleNames.Select(c => c.Name)).Aggregate((x, y) => x + ", " + y));
            }

            // worksheet defaults to not cycling, so if these aren't filled in, it isn't cycling
            if (cycleNames.Count < 3 || !_conversionTest(cycleNames[0], form, cycle) || !_conversionTest(cycleNames[1], form, cycle))
            {
                // Fewer than three names, or a non-numeric start or total, means the form has no
                // such cycle; the IndexNum value itself is not checked.
                return null;
            }

            // Indexes 0 to 2 are valid here because all three names were found. CycleNum is looked
            // up without a cycle number, so every cycle of one prefix shares that cell, while
            // CycleMode carries the cycle number; either lookup may give null.
            return new CycleRange(cycle, cycleNames[(int)NameIndex.Start].Cell.Value.AsInt32,
                                   cycleNames[(int)NameIndex.Total].Cell.Value.AsInt32,
                                   cycleNames[(int)NameIndex.Index].Cell,
                                   form.GetCellByName(_nameFactorySansCycle(prefix, _cycleNumName)),
                                   form.GetCellByName(_nameFactory(prefix, _cycleModeName, cycle)),
                                   prefix);
        }

        /// <summary>
        /// Logs and returns false when a cell's value is not numeric; GetCycle applies it to the
        /// start and then the total, stopping at the first failure.
        /// </summary>
        static System.Func<NamedCell, IForm, int, bool> _conversionTest =
            (nc, form, cycle) =>
            {
                if (!nc.Cell.Value.IsNumeric)
                {
                    _logger.Error("Form: {0}, defined name: {1}, cycle: {2} contains {3}, expected integer. " +
                                 "This form will not cycle properly.",
                                 form.MasterName, nc.Name, cycle, nc.Cell.Value);
                    return false;
                }
                return true;
            };

        private class NamedCell
        {
            public NamedCell(string name, ICell cell)
            {
                Name = name;
                Cell = cell;
            }

            public ICell Cell { get; private set; }

            public string Name { get; private set; }
        }

        private enum NameIndex
        {
            Start = 0,
            Total = 1,
            Index = 2
        }

        protected CycleRange(int cycle, int start, int total, ICell indexNumCell, ICell cycleNumCell, ICell cycleMode, string prefix)
        {
            _prefix = prefix;
            StartIndex = start;
            FinalIndex = total;
            IndexNumCell = indexNumCell;
            CycleNumCell = cycleNumCell;

            Cycle = cycle;

            // A non-empty CycleMode value gives Small when it equals SMALL in any letter case and
            // Large for any other text; a missing cell or empty text gives Default.
            if (cycleMode != null && !string.IsNullOrEmpty(cycleMode.Value.AsString))
            {
                Mode = string.Equals(cycleMode.Value.AsString, "SMALL", StringComparison.OrdinalIgnoreCase) ? CycleMode.Small : CycleMode.Large;
            }
            else
            {
                Mode = CycleMode.Default;
            }
        }

        public string Prefix { get { return _prefix; } }

        /// <summary>
        /// Rebuilt from the prefix by the same rule GetCycle used to find CycleNumCell.
        /// </summary>
        [ReviewDesign("Only here for logging. Resolve mapping from ICell to INamedCellData and remove")]
        public string CycleNumName { get { return _nameFactorySansCycle(_prefix, _cycleNumName); } }

        [ReviewDesign("Only here for logging. Resolve mapping from ICell to INamedCellData and remove")]
        public string IndexNumName { get { return _nameFactory(_prefix, _names[(int)NameIndex.Index], Cycle); } }
        public int StartIndex { get; private set; }

        public int FinalIndex { get; private set; }

        public int Cycle { get; private set; }

        public ICell IndexNumCell { get; private set; }

        public ICell CycleNumCell { get; private set; }

        public int Length
        {
            get
            {
                // Counts both ends: start 3 and final 7 give 5. A final index of 0 gives 0
                // whatever the start.
                return FinalIndex != 0 ? FinalIndex - StartIndex + 1 : 0;
            }
        }

        public CycleMode Mode { get; private set; }

        /// <summary>
        /// Writes the cycle number into the shared CycleNum cell and returns a handle whose
        /// disposal clears that override, for use in a using block around the work for this cycle.
        /// Without a CycleNum cell nothing is written and the returned handle does nothing.
        /// </summary>
        public IDisposable WriteCycleNum()
        {
            if (CycleNumCell == null)
            {
                return System.Reactive.Disposables.Disposable.Empty;
            }

            CycleNumCell.Value = Cycle;
            return System.Reactive.Disposables.Disposable.Create(() => CycleNumCell.ClearOverride());
        }
    }
}
