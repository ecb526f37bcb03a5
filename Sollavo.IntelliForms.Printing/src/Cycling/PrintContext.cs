/*
 * Prepares a formset for printing and decides, for each print area, whether a cycling sheet prints
 * and which of its cycle instances may print. The constructor forces the continuation-printing
 * cells on and writes the current copy into the print-copy cells. ResolvePrintItemType first asks
 * GetShouldPrint for a form-level answer. If there is none, it falls back to per-cycle resolvers
 * that GetPrintResolver and StandUpCache build by cycling the form through a cycle manager. Both
 * kinds of answer are cached, and the cache keys include the current copy. Every cell this class
 * overrides is recorded so that Dispose can clear it, and RequestCancel stops any stand-up that is
 * running.
 */
namespace Sollavo.IntelliForms.Printing.Cycling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Text.RegularExpressions;
    using System.Threading;


    using Core;
    using Core.Diagnostics;

    using Gibraltar.Agent;


    using Properties;

    using Runtime.Calculation.Values;
    using Runtime.Calculation.Values.Tables;
    using Runtime.Presentation;
    using Runtime.Printing;
    using Runtime.Printing.Models;
    using Runtime.Printing.Services;
    using Runtime.Printing.UI.Converters;
    using Runtime.Structure.Forms;
    using Runtime.Structure.Forms.Common;
    using Runtime.Structure.Forms.Masters;

    using CycleManagement;

    using Taxes.Structure.Forms.Masters;

    /// <summary>
    /// Encapsulate the information necessary to cycle and print a form.
    /// </summary>
    public class PrintContext : IPrintContext
    {
        private readonly IFormset _formset;
        /// <summary>
        /// Optional; when null, StandUpCache considers only the print area it is given and
        /// GetShouldPrintLookup returns null.
        /// </summary>
        private readonly Func<IForm, IEnumerable<ISheetPresentation>> _presentationLookUp;
        /// <summary>
        /// Kept so UpdatePrintCopy can rewrite these cells whenever the copy changes and Dispose
        /// can clear them.
        /// </summary>
        private readonly List<ICell> _printCopyCells;
        private readonly List<ICell> _contPrintingCells;
        private readonly ICycleLogger _cycleLogger;
        /// <summary>
        /// Used as a set: the value is always true, and the keys are the cells ActivateCycle has
        /// written, which Dispose clears.
        /// </summary>
        private readonly Dictionary<ICell, bool> _cycleCells = new Dictionary<ICell, bool>();

        /// <summary>
        /// Holds a PrintCopy description, not the enum name; UpdatePrintCopy maps it back to the
        /// enum, so any other string makes First throw.
        /// </summary>
        private string _currentCopy = PrintCopy.Continuation.ToDescription();
        /// <summary>
        /// Set only by RequestCancel and never reset here, so every later stand-up stops before
        /// cycling anything.
        /// </summary>
        private bool _cancelRequested;
        private bool _disposed;

        private class ResolverLookUp : Dictionary<string, CyclingPageMayPrintResolver>
        {
        }

        /// <summary>
        /// A struct with no custom equality, so dictionary lookups compare all four fields by
        /// value. Changing the copy therefore adds new entries rather than replacing old ones.
        /// </summary>
        private struct MayPrintCacheKey
        {
            public FormKey Form;
            public int Cycle;
            public string Prefix;
            public string Copy;
        }

        /// <summary>
        /// Outer key is form, cycle, prefix and copy; the inner dictionary maps a print area Id to
        /// its resolver. Entries are never removed.
        /// </summary>
        private readonly Dictionary<MayPrintCacheKey, ResolverLookUp> _resolverCache = [];

        /// <summary>
        /// Besides resolving cycle managers, its cache is flushed on every copy change.
        /// </summary>
        private readonly ICycleManagerResolver _cycleResolver;

        private class ShouldPrintLookUp : Dictionary<string, bool>
        {
        }

        private struct ShouldPrintCacheKey
        {
            public FormKey FormKey;
            public string Copy;
        }

        /// <summary>
        /// A null lookup is stored as well, so a form that has no lookup is not recomputed for the
        /// same copy.
        /// </summary>
        private readonly Dictionary<ShouldPrintCacheKey, ShouldPrintLookUp> _shouldPrintCache = [];

        private static readonly ILog _logger = LogFactory.Create(LogTypes.Printing);

        /// <summary>
        /// Construct the context.  Anything in the form state that may be changed by the context
        /// is memoized so it can be restored upon cleanup.
        /// </summary>
        /// <param name="formset">The current state of the form.</param>
        /// <param name="cycleManagerResolver">The method call to resolve the needed cycle manager.</param>
        /// <param name="presentationLookUp">A way to cycle through the sheet presentations.</param>
        /// <param name="cycleLogger">A logger to for cycle information.</param>
        public PrintContext(
            IFormset formset,
            ICycleManagerResolver cycleManagerResolver,
            Func<IForm, IEnumerable<ISheetPresentation>> presentationLookUp = null,
            ICycleLogger cycleLogger = null)
        {
            // Falls back to a do-nothing logger so calls on _cycleLogger need no null checks.
            _cycleLogger = cycleLogger ?? new NullCycleLogger();
            UseManifestForPrintOption = true;
            PrintableItemOrganizer = new SwitchableCollateOrganizer();
            _formset = formset;
            _presentationLookUp = presentationLookUp;
            // The override writes below are grouped into one batch update.
            using (formset.BatchUpdate())
            {
                // BRASARENContPrinting is forced on for every form that has the cell. Dispose clears
                // these overrides again.
                _contPrintingCells = formset.Forms.Select(f => f.GetCellByName("BRASARENContPrinting")).WhereNotNull().ToList();
                _contPrintingCells.ForEach(c => WriteCell(c, true, "BRASARENContPrinting"));
                // These cells are only collected here; UpdatePrintCopy on the next lines writes
                // them.
                _printCopyCells = formset.Forms.Select(f => f.GetCellByName("BRASARENPrintCopy")).WhereNotNull().ToList();
                _cycleResolver = cycleManagerResolver;
                // Must run after _cycleResolver is assigned, because UpdatePrintCopy calls
                // FlushCache on it.
                UpdatePrintCopy();
            }

            CycleFormsForShouldPrint = Settings.Default.CycleFormsForPrintManager;
        }

        /// <inheritdoc/>
        public ICycleLogger Logger => _cycleLogger;

        /// <inheritdoc/>
        public bool UseManifestForPrintOption { get; set; }

        /// <summary>
        /// The formset being printed.
        /// </summary>
        public IFormset Formset => _formset;

        internal bool CancelRequested => _cancelRequested;

        /// <summary>
        /// StandUpCache subscribes a handler only while it runs, so raising this reaches the cycle
        /// manager that is currently cycling.
        /// </summary>
        internal event EventHandler CancelCycles;

        /// <summary>
        /// Resolve a cell to a more printable format.  Note that the sheet/print area is required to discover the form.
        /// </summary>
        /// <param name="cell">The cell to resolve.</param>
        /// <returns>A string representation of the cell, intended for use in debugging/trace logging.</returns>
        public static Tuple<string, string, string, string> IdCell(ICell cell)
        {
            // <table> || '!' . <sheet> || '!' . <cell path> || '.' . <property>
            var table = string.Empty;
            var sheet = string.Empty;
            var path = string.Empty;
            // Computed outside the try, so a failure here propagates instead of being logged.
            var cellPath = cell.Position.ToString(true, true);

            try
            {
                var sheetObj = cell.Sheet;
                if (sheetObj != null)
                {
                    // Quotes names that contain a space: "My Sheet" becomes 'My Sheet', while
                    // "Sheet1" is left as is.
                    sheet = string.Format("{0}{1}{0}", sheetObj.Name.Contains(" ") ? "'" : string.Empty, sheetObj.Name);
                    var form = sheetObj.Form;
                    if (form != null)
                    {
                        // ReSharper disable once PossibleNull
                        // ReSharper disable once PossibleNullReferenceException
                        table = form.TableName;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and falls through, returning whatever parts were resolved before the
                // failure.
                Log.Warning(ex, nameof(PrintContext), nameof(IdCell), string.Empty);
            }

            return Tuple.Create(table, sheet, cellPath, path);
        }

        /// <summary>
        /// Bools, ints and strings reach here through conversion to RuntimeValue. The trace path
        /// calls IdCell only when tracing is enabled, so normal writes avoid that cost.
        /// </summary>
        private void WriteCell(ICell cell, RuntimeValue value, string name)
        {
            if (_logger.IsTraceEnabled)
            {
                var (table, sheet, cellPath, _) = IdCell(cell);
                _logger.Trace("Setting: [{0}]{1}!{2} ({3}) = {4}", table, sheet, cellPath, name, value);
            }

            cell.Value = value;
        }

        private void ClearCell(ICell cell)
        {
            // Null is tolerated because ClearCycles passes CycleNumCell, which may be null.
            if (cell == null) return;
            if (_logger.IsTraceEnabled)
            {
                var (table, sheet, cellPath, _) = IdCell(cell);
                _logger.Trace(
                    "Setting: [{0}]{1}!{2} = {3} // clearing override",
                    table,
                    sheet,
                    cellPath,
                    cell.CalculatedValue != null && cell.CalculatedValue.IsSet ? cell.CalculatedValue.ToDebugString() : "<unset>");
            }

            cell.ClearOverride();
        }

        /*
         * Controls which copy will be printed.  This will be used in one of two ways.  Continuation, we don't care about and so
         * will simply dump all of the forms in the order they appear. The other options, we will either make sure they're not hidden,
         * or if BRASARENPrintCopy is X, that they are hidden.
         */
        /// <inheritdoc/>
        public string CurrentCopy
        {
            get => _currentCopy;
            set
            {
                // Setting the same copy again is a no-op: no cell writes, no cache flush, no
                // logger entry.
                if (_currentCopy == value) return;
                _currentCopy = value;
                using (_formset.BatchUpdate())
                {
                    UpdatePrintCopy();
                }
            }
        }

        /// <summary>
        /// Only the disposing path clears overrides; the _disposed flag makes repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Clears all three groups of cells inside one scope pair, so they are reset as a
                // single batch.
                using (_formset.CreateNonModificationScope("Clearing printing overrides."))
                using (_formset.BatchUpdate())
                {
                    _contPrintingCells.ForEach(ClearCell);
                    _printCopyCells.ForEach(ClearCell);
                    // Covers every cell ActivateCycle has ever written, including cells that
                    // ClearCycles has already cleared.
                    _cycleCells.Keys.ForEach(ClearCell);
                }

                // Flushed after the overrides are cleared, so the log is written out at the end of
                // printing.
                _cycleLogger.Flush();
            }
            else if (_logger.IsTraceEnabled)
            {
                // When disposing is false, no cell is cleared; the message is logged only if trace
                // logging is enabled.
                _logger.Error("Implicit disposal of {0}. {0} must be explicitly disposed at the end of printing.", GetType().Name);
            }

            _disposed = true;
        }

        /// <summary>
        /// Dispose and remove the print context, clearing overrides.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void UpdatePrintCopy()
        {
            // Finds the enum member whose description equals _currentCopy; First throws if none
            // matches.
            var printCopy =
                Enum.GetValues(typeof(PrintCopy))
                    .OfType<PrintCopy>()
                    .First(p => p.GetDescription() == _currentCopy);
            // The cells receive the upper-cased enum name, for example PrintCopy.Record becomes
            // "RECORD", not its description.
            var formulaValueToWrite = printCopy.ToString().ToUpperInvariant();
            _printCopyCells.ForEach(c => WriteCell(c, formulaValueToWrite, "BRASARENPrintCopy"));
            // Flushed so cycle managers cannot reuse results computed under the previous copy.
            _cycleResolver.FlushCache();
            _cycleLogger.AddCopyEntry(printCopy.ToString());
        }

        /// <inheritdoc/>
        public IPrintableItemOrganizer PrintableItemOrganizer { get; private set; }

        /// <summary>
        /// Retrieve the navigation item (such as "Wkst41" or "Stmt41") and return the text, without little
        /// notes like "Pg. 1" or "End".  Note that this will return an empty string if the name does not
        /// align with the pattern "(Wkst|Stmt|Rpt)\d+".
        /// </summary>
        /// <param name="printArea">The print area to evaluate.</param>
        /// <returns>The navigation item, if found, or an empty string.</returns>
        public string GetCyclePrefix(ISheetPrintArea printArea)
        {
            // The match is unanchored, and group 1 holds only the word. An Id containing "Stmt41"
            // yields "Stmt" with the digits dropped, and an Id with no match yields an empty
            // string.
            var match = _printAreaRecognizer.Match(printArea.Id);
            return match.Success ? match.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// Compiled with a timeout; a match that runs past it throws instead of hanging.
        /// </summary>
        private static readonly Regex _printAreaRecognizer = new Regex(@"(Wkst|Stmt|Rpt)\d+", RegexOptions.Compiled, Constants.RegexTimeout);

        /// <inheritdoc/>
        public void ActivateCycle(CycleRange cycleRange, int index)
        {
            // Writes the instance index and, when present, the cycle number, and records both
            // cells so Dispose clears their overrides.
            using (_formset.BatchUpdate())
            {
                WriteCell(cycleRange.IndexNumCell, index, cycleRange.IndexNumName);
                _cycleCells[cycleRange.IndexNumCell] = true;
                if (cycleRange.CycleNumCell != null)
                {
                    WriteCell(cycleRange.CycleNumCell, cycleRange.Cycle, cycleRange.CycleNumName);
                    _cycleCells[cycleRange.CycleNumCell] = true;
                }
            }
        }

        /// <inheritdoc/>
        public IPrintableItemBase ResolvePrintItemType(IForm form, IFormMasterDescriptor descriptor, IPrintableItemBase recommended, string name, ISheetPrintArea printArea)
        {
            var prefix = GetCyclePrefix(printArea);
            var cycles = CycleRange.GetCycles(form, prefix).ToList();
            // A form with no cycles for this prefix keeps the recommended item unchanged.
            if (cycles.Count == 0) return recommended;

            // Deferred so the form is cycled only when needed. ToList forces the iterator once, so
            // StandUpCache runs a single time, and ExecutionAndPublication keeps concurrent first
            // reads from building it twice.
            var resolver = new Lazy<IEnumerable<CyclingPageMayPrintResolver>>(() => GetPrintResolver(form, prefix, printArea, cycles).ToList(), LazyThreadSafetyMode.ExecutionAndPublication);

            bool mayPrint;

            // The overall "may print". If there isn't one, use the cycle!
            var shouldPrint = GetShouldPrint(form, printArea.Id, descriptor);
            // A form-level answer wins. Without one, the sheet prints if any cycle resolver allows
            // at least one page.
            mayPrint = shouldPrint.HasValue ? shouldPrint.GetValueOrDefault() : resolver.Value.Any(r => r.CanAnyPagesPrint());

            if (!mayPrint)
            {
                // Removes the index and cycle overrides this sheet's cycles may carry, since
                // nothing will be printed from them.
                ClearCycles(cycles);
                return recommended;
            }

            // Receives the same Lazy, so a sheet created through the form-level answer still
            // builds resolvers only when it first reads them.
            return new PrintableCyclingSheet(
                name,
                resolver,

                form.FormKey,
                printArea,
                this,
                recommended,
                PageCategoryResolver.PrintAreaToPageCategory(printArea),
                cycles,
                recommended.Nickname,
                recommended.AgencyType,
                recommended.GroupCategory)
            {
                ShouldPrint = true,
                AutosizeUserCells = descriptor.GetFormAlertStatus() != ",1,"
            };
        }

        /// <summary>
        /// Cells cleared here remain in _cycleCells, so Dispose clears them again.
        /// </summary>
        private void ClearCycles(List<CycleRange> cycles)
        {
            using (_formset.BatchUpdate())
            {
                cycles.Select(c => c.IndexNumCell).ForEach(ClearCell);
                cycles.Select(c => c.CycleNumCell).ForEach(ClearCell);
            }
        }

        /// <summary>
        /// For each cycle not yet cached under the current copy, cycles the form and stores one
        /// resolver per print area that shares the prefix.
        /// </summary>
        private void StandUpCache(IForm form, string prefix, ISheetPrintArea printArea, IEnumerable<CycleRange> cycles)
        {
            var cycleManager = _cycleResolver.Resolve(form, _cycleLogger);
            // Forwards RequestCancel to this cycle manager; the finally block unsubscribes it so
            // later cancels do not reach a finished manager.
            EventHandler cancelHandler = (_, _) => cycleManager.RequestCancel();
            CancelCycles += cancelHandler;
            try
            {
                foreach (var cycleRange in cycles)
                {
                    // Checked between cycles. Cycles already stored stay cached, and
                    // GetPrintResolver fills the missing ones with all-false resolvers.
                    if (_cancelRequested)
                    {
                        break;
                    }

                    var cacheKey = new MayPrintCacheKey { Form = form.FormKey, Cycle = cycleRange.Cycle, Prefix = prefix, Copy = CurrentCopy };
                    if (_resolverCache.TryGetValue(cacheKey, out var values))
                    {
                        // Already built for this form, cycle, prefix and copy, for instance by a
                        // sibling print area with the same prefix.
                        continue;
                    }

                    var pageCategory = PageCategoryResolver.GetPageCategory(printArea);
                    _cycleLogger.AddFormEntry($"{form.FormKey.Name} : {form.FormKey.InstanceId}", pageCategory);
                    // While this scope is open the form is cycled to cycleRange; allow-print flags
                    // must be read inside it.
                    using (cycleManager.CycleForm(cycleRange))
                    {
                        if (_logger.IsTraceEnabled)
                        {
                            _logger.Trace("Cycled form: {0} for instances {1} - {2} ({3}) on cycle {4} ({5}) using {6}", form.TableName, cycleRange.StartIndex, cycleRange.FinalIndex, cycleRange.IndexNumName, cycleRange.Cycle, cycleRange.CycleNumName, cycleManager.GetType().Name);
                        }

                        values = new ResolverLookUp();
                        // Stored before it is filled, so the entry stays cached even if filling
                        // stops part way.
                        _resolverCache[cacheKey] = values;

                        // Without a lookup, only the given area is used, with its title as the
                        // sheet name. With one, every print area of every presentation is paired
                        // with that presentation's name.
                        var printAreaList = _presentationLookUp == null
                            ? new List<(ISheetPrintArea PrintArea, string SheetName)>
                            {
                                (printArea, printArea.Title)
                            }.AsEnumerable()
                            : _presentationLookUp(form)
                                .SelectMany(
                                    presentation => presentation.PrintAreas.Items,
                                    (presentation, pa) => (PrintArea: pa, presentation.Name));

                        foreach (var (pArea, sheetName) in printAreaList)
                        {
                            // Only areas sharing the prefix are resolved. With prefix "Wkst", one
                            // stand-up fills entries for every Wkst area at once.
                            if (prefix != GetCyclePrefix(pArea)) continue;

                            var resolver = values[pArea.Id] = new CyclingPageMayPrintResolver(cycleRange.StartIndex, cycleManager.GetAllowPrint(form, sheetName, pArea.Id, cycleRange));
                            if (_logger.IsTraceEnabled)
                            {
                                // Lists one yes/no per instance from StartIndex to StartIndex +
                                // Length - 1.
                                var potentially = Enumerable.Range(cycleRange.StartIndex, cycleRange.Length)
                                    .Select(i => $"cycle {i}: {(resolver.AllowPrintingInstance(i) ? "yes" : "no")}");
                                _logger.Trace("Printing is enabled for [{0}]'{1}' (Print Area: {2}), {3}", form.TableName, sheetName, pArea.Id, string.Join(", ", potentially));
                            }
                        }
                    }
                }
            }
            finally
            {
                CancelCycles -= cancelHandler;
            }
        }

        /// <summary>
        /// An iterator: StandUpCache runs on the first enumeration, not when this is called, and
        /// CurrentCopy is read at that point.
        /// </summary>
        private IEnumerable<CyclingPageMayPrintResolver> GetPrintResolver(IForm form, string prefix, ISheetPrintArea printArea, IList<CycleRange> cycles)
        {
            StandUpCache(form, prefix, printArea, cycles);
            foreach (var cycle in cycles)
            {
                var key = new MayPrintCacheKey { Form = form.FormKey, Cycle = cycle.Cycle, Prefix = prefix, Copy = CurrentCopy };
                // Yields one resolver per cycle. A cycle skipped by cancellation, or an area
                // missing from the lookup, gets a resolver that forbids all Length instances.
                yield return _resolverCache.TryGetValue(key, out ResolverLookUp lookUp) && lookUp.TryGetValue(printArea.Id, out var resolver)
                    ? resolver
                    : new CyclingPageMayPrintResolver(cycle.StartIndex, Enumerable.Repeat(false, cycle.Length));
            }
        }

        /// <summary>
        /// Indicates that, where "should print" is not specified, it should be searched for on a per-cycle basis.
        /// </summary>
        public bool CycleFormsForShouldPrint { get; set; }

        /// <summary>
        /// Checked in order. The Record copy never prints, and a manifest false never prints. With
        /// CycleFormsForShouldPrint set, null defers to the cycles. Otherwise the cached per-form
        /// lookup is used, and an area missing from it yields null.
        /// </summary>
        private bool? GetShouldPrint(IForm form, string printAreaId, IFormMasterDescriptor descriptor)
        {
            if (CurrentCopy == PrintCopy.Record.ToDescription()) return false;

            // The comparison with false means a null manifest answer does not block printing.
            if (UseManifestForPrintOption && descriptor.GetPrintOptionFromManifest(CurrentCopy) == false)
            {
                return false;
            }

            if (CycleFormsForShouldPrint) return null;

            var cacheKey = new ShouldPrintCacheKey { FormKey = form.FormKey, Copy = CurrentCopy };
            if (!_shouldPrintCache.TryGetValue(cacheKey, out var values))
            {
                values = GetShouldPrintLookup(form);
                _shouldPrintCache[cacheKey] = values;
            }

            return values?.TryGetValue(printAreaId, out var output) == true ? output : null;
        }

        /// <summary>
        /// Returns null without a presentation lookup or an arrPrintName cell. Otherwise it
        /// temporarily overrides every cycle's index and cycle cells, reads the print settings,
        /// then clears those overrides.
        /// </summary>
        private ShouldPrintLookUp GetShouldPrintLookup(IForm form)
        {
            if (_presentationLookUp == null) return null;

            var nameCell = form.GetCellByName("arrPrintName");
            if (nameCell == null) return null;

            var printAreaList = _presentationLookUp(form).SelectMany(s => s.PrintAreas.Items).ToList();
            var prefixes = printAreaList.Select(GetCyclePrefix).Distinct();
            // Gathers cycles for every distinct prefix, including the empty prefix of areas whose
            // Id does not match.
            var cycles = prefixes.SelectMany(prefix => CycleRange.GetCycles(form, prefix)).ToList();

            var results = new ShouldPrintLookUp();

            CompositeDisposable disposables = [];
            using (_formset.BatchUpdate())
            {
                disposables.AddRange(cycles.Select(c =>
                    {
                        WriteCell(c.IndexNumCell, c.StartIndex, c.IndexNumName);
                        return Disposable.Create(() => c.IndexNumCell.ClearOverride());
                    })
                    .ToList());
                disposables.AddRange(cycles
                    .Where(c => c.CycleNumCell != null)
                    .Select(c =>
                    {
                        // Passes 1 and the largest Cycle among all gathered cycles; for cycles 1,
                        // 2 and 3 this is (1, 3).
                        c.CycleNumCell.WriteCycleFormula(1, cycles.Max(cycle => cycle.Cycle));
                        return Disposable.Create(() => c.CycleNumCell.ClearOverride());
                    })
                    .ToList());
            }

            // Disposing clears every override written above, even if reading the settings throws.
            using (disposables)
            {
                var printTableContent = GetPrintTableContent(form);
                List<PageSelection> allowedPages = null;
                foreach (var printAreaId in printAreaList.Select(printArea => printArea.Id))
                {
                    // An entry in the toolbar table takes precedence over PrintThesePages for that
                    // area.
                    if (printTableContent != null && printTableContent.TryGetValue(printAreaId, out var toPrint))
                    {
                        results[printAreaId] = toPrint;
                        continue;
                    }

                    // Built at most once, and only if some area is missing from the table.
                    allowedPages ??= GetAllowPrintFromPrintThesePages(form).ToList();
                    var match = PageCategoryResolver.PrintAreaSeparator.Match(printAreaId);
                    // Areas whose Id lacks a separator match or whose page number does not parse
                    // as an int are left out, so GetShouldPrint returns null for them.
                    if (!match.Success || !int.TryParse(match.Groups[2].Value, out var pageNumber)) continue;

                    // Prints if any selection covers all pages or lists this page number.
                    results[printAreaId] = allowedPages.Any(s => s.AllPages || s.Pages.Contains(pageNumber));
                }
            }

            return results;
        }

        /// <summary>
        /// Needs table arrVCRToolbar with both columns, otherwise null. Rows run from 1 to NumRows,
        /// rows whose arrCycle is not convertible to bool are skipped, and a repeated name keeps
        /// its last row.
        /// </summary>
        private static Dictionary<string, bool> GetPrintTableContent(IForm form)
        {
            var printTable = form.GetTable("arrVCRToolbar");
            if (printTable == null
              || printTable.ColumnNames.All(c => c != "arrPrintName")
              || printTable.ColumnNames.All(c => c != "arrCycle"))
            {
                return null;
            }

            var results = new Dictionary<string, bool>();
            for (var currentRow = 1; currentRow <= printTable.NumRows; currentRow++)
            {
                var printName = printTable.GetElement(currentRow, "arrPrintName").Value.AsString;
                var cycle = printTable.GetElement(currentRow, "arrCycle").Value.TryConvertToBool;
                if (cycle.IsSuccess)
                    results[printName] = cycle.Value;
            }
            return results;
        }

        /// <summary>
        /// Reads a single string, or the distinct strings in column 1 when the value is a table. A
        /// missing cell gives no selections, so every numbered page resolves to false.
        /// </summary>
        private static IEnumerable<PageSelection> GetAllowPrintFromPrintThesePages(IForm form)
        {
            var printThesePages = form.GetCellByName("PrintThesePages");
            if (printThesePages == null) return Enumerable.Empty<PageSelection>();

            var content = printThesePages.Value.IsTable
                ? printThesePages.Value.AsTable.SelectColumn(1).Select(c => c.AsString).Distinct()
                : new[] { printThesePages.Value.AsString };

            return content.Select(s => new PageSelection() { PagesSpecification = s });
        }

        /// <summary>
        /// Bash on the brakes.
        /// </summary>
        public void RequestCancel()
        {
            // The flag is set before the event, so StandUpCache stops at its next cycle check as
            // well as through its subscribed cycle manager.
            _cancelRequested = true;
            CancelCycles?.Invoke(this, EventArgs.Empty);
        }
    }
}
