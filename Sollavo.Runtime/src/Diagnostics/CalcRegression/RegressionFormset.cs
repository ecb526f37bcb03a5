/*
 * Captures a formset's calculated sheets in a zip archive and later compares a formset, a set of
 * sheets or another archive against it to find regressions. WriteToZip clears cycling overrides,
 * recalculates, dumps each sheet as text through RegressionSheet and stores it at a form/sheet
 * path, then records an FNV-1 hash per portable sheet id in "Sheets" and the master ids in
 * "Forms". Load reads back only those two index entries. The GetDiffs overloads compare hashes
 * first and load full sheet dumps from the archive only where hashes differ. The archive stays
 * open in Crz until Close is called.
 */
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    public class RegressionFormset : RegressionBase
    {
        /// <summary>
        /// Baseline index: portable sheet id to the decimal string of the FNV-1 hash of that
        /// sheet's UTF-8 text dump. Add is used to fill it, so two sheets that map to the same
        /// portable id throw ArgumentException.
        /// </summary>
        private readonly Dictionary<IUniformId, string> _sheetInfo = new Dictionary<IUniformId, string>();
        /// <summary>
        /// Form master ids keyed by form name. Only Load fills this, so instances made by
        /// WriteToZip always answer null from GetFormId. When names repeat, the last line read
        /// wins.
        /// </summary>
        private readonly Dictionary<string, FormMasterId> _formInfos = new Dictionary<string, FormMasterId>();

        /// <summary>
        /// Cells whose overrides RestoreCycling clears before dumping or comparing, so both sides
        /// start from the same state. A name the form lacks gives a null cell that is filtered out
        /// later.
        /// </summary>
        private static readonly List<string> CyclingCellNames = new List<string>
        {
            "Index_Num",
            "ERR_Index",
            "EF_OccurNum",
            "WkstIndexNum",
            "StmtIndexNum",
            "RptIndexNum"
        };

        /// <summary>
        /// Pairs of table name and column. Each row of that column holds a comma-separated list of
        /// cell names, and those cells also get their overrides cleared.
        /// </summary>
        private static readonly List<Tuple<string, string>> CyclingTableRanges = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("arrVCRToolbar", "arrVCRCurNum")
        };

        /// <summary>
        /// Open archive holding the sheet dumps. GetSheet and WriteToFile read entries from it, so
        /// it must stay open until Close.
        /// </summary>
        internal ZipFile Crz { get; private set; }
        public string ModHash { get; private set; }

        /// <summary>
        /// ZipFile.Create makes a new archive at fileName. The using block disposes it once
        /// WriteToZip has committed its entries.
        /// </summary>
        public static void WriteToFile(IFormset formset, string fileName)
        {
            using (ZipFile zip = ZipFile.Create(fileName))
            {
                WriteToZip(formset, zip);
            }
        }

        /// <summary>
        /// Writes an entire formset to the given .crz file.
        /// </summary>
        /// <param name="formset">The formset to write.</param>
        public static RegressionFormset WriteToZip(IFormset formset, ZipFile zip)
        {
            // The archive is kept on the result, so the caller can read sheets from it or close it
            // afterwards.
            var result = new RegressionFormset(zip) {Id = formset.UniformId};
            var info = new List<string>();
            var sb = new StringBuilder();

            // Clears cycling overrides and recalculates before any sheet is dumped, so the stored
            // hashes do not depend on which cycling item was last shown.
            RestoreCycling(formset);
            zip.BeginUpdate();

            // CommitUpdate runs in finally, so entries added before an exception are still
            // committed.
            try
            {
                foreach (IForm form in formset.Forms)
                    foreach (ISheet sheet in form.Sheets)
                    {
                        // Remove instance IDs from names in table sheets
                        IUniformId id = sheet.UniformId.CreatePortableId();
                        var file = new RegressionSheet(sheet, false);

                        // Entry path is form name, underscore, instance id, slash, sheet name,
                        // e.g. a form "W2" instance 3 with sheet "Page1" gives "W2_3/Page1".
                        // GetSheet(string, int, string) builds the same pattern to read it back.
                        string path = "{0}_{1}/{2}".FormatWith(form.FormKey.Name, form.FormKey.InstanceId, sheet.Name);
                        string cellDump;
                        // The writer wraps the shared StringBuilder, so sb must be cleared after
                        // each dump or the next sheet's text would include this one.
                        using (StringWriter writer = new StringWriter(sb))
                        {
                            file.Write(writer);
                        }
                        cellDump = sb.ToString();
                        sb.Clear();

                        // The same hashing of the same dump text is used in
                        // GetDiffs(IEnumerable<ISheet>), so identical sheet output always gives
                        // equal hash strings.
                        string hash = Hashing.Fnv1Hash(Encoding.UTF8.GetBytes(cellDump)).ToString();

                        zip.Add(new TextDataSource(cellDump), path);
                        result._sheetInfo.Add(id, hash);
                        // Index line format "id | hash". Load splits on exactly " | ", so the id
                        // text must not contain that separator.
                        info.Add("{0} | {1}".FormatWith(id, hash));
                    }

                // Distinct drops repeated master ids when several instances share one master.
                var formIds = formset.Forms.Select(f => f.MasterId.ToString()).Distinct();

                zip.Add(new TextDataSource(string.Join(Environment.NewLine, info)), "Sheets");
                zip.Add(new TextDataSource(string.Join(Environment.NewLine, formIds)), "Forms");
            }
            finally
            {
                zip.CommitUpdate();
            }

            return result;
        }

        /// <summary>
        /// Loads information about a .crz file which can be used to compare against a formset to determine cell regression.
        /// </summary>
        /// <param name="crzFile">The .crz file to load.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.IO.FileFormatException.#ctor(System.String)", Justification = "The end goal is to include a single .DLL for SOLLAVO; localization handling can be done in a different place.")]
        public static RegressionFormset Load(string crzFile)
        {
            // A missing file gives null rather than an exception, so callers must check the
            // result.
            if (!File.Exists(crzFile))
                return null;

            var zip = new ZipFile(crzFile);
            var result = new RegressionFormset(zip);

            // Sheets
            ZipEntry sheetsEntry = zip.GetEntry("Sheets");
            // "Forms" is optional below, but "Sheets" is required, since every hash comes from it.
            if (sheetsEntry == null)
                throw new FileFormatException("Invalid RegressionFormset");

            using (var sr = new StreamReader(zip.GetInputStream(sheetsEntry)))
            {
                for (string line = sr.ReadLine(); line != null; line = sr.ReadLine())
                {
                    // Each line must yield at least two pieces, id then hash, or the indexing
                    // below throws.
                    string[] data = line.Split(new[] {" | "}, StringSplitOptions.RemoveEmptyEntries);
                    string uri = data[0];
                    string hash = data[1];
                    // Ids are made portable again on load, so they match keys built by
                    // CreatePortableId during comparison.
                    var id = UniformId.FromCanonicalString(uri).CreatePortableId();
                    result._sheetInfo.Add(id, hash);
                }
            }

            // Forms
            ZipEntry formsEntry = zip.GetEntry("Forms");
            if (formsEntry != null)
            {
                using (var sr = new StreamReader(zip.GetInputStream(formsEntry)))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        var formId = FormMasterId.Parse(line);
                        result._formInfos[formId.Name] = formId;
                    }
                }
            }

            // The formset id comes from the first sheet's formset-level parent. An empty "Sheets"
            // entry makes First throw InvalidOperationException.
            result.Id = result._sheetInfo.Keys.First().GetParentId(FormsetUniformIdAxis.Formset);
            return result;
        }

        private RegressionFormset(ZipFile zip)
        {
            Crz = zip;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Closing releases the archive. GetSheet and WriteToFile cannot read entries
            // afterwards.
            if (Crz != null)
                Crz.Close();
        }

        /// <summary>
        /// Gets the diffs between two Regression Formsets.
        /// </summary>
        /// <param name="formset">The formset.</param>
        public IEnumerable<Diff> GetDiffs(IFormset formset)
        {
            // Clears overrides and recalculates the live formset the same way WriteToZip did
            // before hashing, so matching sheets give matching hashes.
            RestoreCycling(formset);
            IEnumerable<ISheet> sheets = formset.Forms.SelectMany(x => x.Sheets);
            return GetDiffs(sheets);
        }

        /// <summary>
        /// Gets the diffs between the baseline and a collection of (potentially not all) sheets.
        /// </summary>
        /// <param name="sheets">The sheets.</param>
        public IEnumerable<Diff> GetDiffs(IEnumerable<ISheet> sheets)
        {
            // One StringBuilder is reused for every dump and cleared after each.
            var sb = new StringBuilder();
            var missingSheetDiffs = new List<Diff>();
            var cellDiffs = new List<Diff>();
            var sheetIds = new HashSet<IUniformId>();

            foreach (ISheet sheet in sheets)
            {
                IUniformId id = sheet.UniformId.CreatePortableId();
                sheetIds.Add(id);

                string baselineHash;
                // A live sheet with no baseline hash is reported only if its whole form is not
                // reported as missing; see the filtering below.
                if (!_sheetInfo.TryGetValue(id, out baselineHash))
                {
                    missingSheetDiffs.Add(new Diff(id, DiffType.AbsentSheet, "Sheet not found in baseline: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Baseline
                    });
                    continue;
                }

                var file = new RegressionSheet(sheet, false);
                string cellDump;
                using (StringWriter writer = new StringWriter(sb))
                {
                    file.Write(writer);
                }
                cellDump = sb.ToString();
                sb.Clear();

                string comparisonHash = Hashing.Fnv1Hash(Encoding.UTF8.GetBytes(cellDump)).ToString();

                // Only sheets whose hashes differ are loaded from the archive and diffed cell by
                // cell, which avoids reading unchanged dumps.
                if (baselineHash != comparisonHash)
                {
                    // GetSheet rebuilds the entry path from the form key and sheet name in the id.
                    IEnumerable<Diff> subdiffs = GetSheet(id).GetDiffs(file);
                    cellDiffs.AddRange(subdiffs);
                }
            }

            // Forms present on exactly one side are reported once at form level instead of once
            // per sheet.
            List<Diff> missingFormDiffs = GetMissingFormDiffs(sheetIds);

            // Keep missing sheets that are not part of a fully missing form
            var missingFormIds = missingFormDiffs.Select(DiffId).ToArray();
            var additionalMissingSheets = new List<Diff>();
            foreach (Diff missingSheet in missingSheetDiffs)
            {
                // Sheet diffs are grouped by their form-instance parent and dropped when that
                // whole form is already reported.
                IUniformId parentId = missingSheet.Id.GetParentId(FormsetUniformIdAxis.FormInstance);

                if (!missingFormIds.Contains(parentId))
                    additionalMissingSheets.Add(missingSheet);
            }

            // Add baseline sheets absent from the comparison that are not part of a fully missing form
            foreach (IUniformId sheetId in _sheetInfo.Keys)
            {
                if (!sheetIds.Contains(sheetId))
                {
                    IUniformId parentId = sheetId.GetParentId(FormsetUniformIdAxis.FormInstance);

                    if (!missingFormIds.Contains(parentId))
                        additionalMissingSheets.Add(new Diff(sheetId, DiffType.AbsentSheet, "Sheet not found in comparison: {id}")
                        {
                            AppliesTo = DiffAppliesTo.Comparison
                        });
                }
            }

            // Result order: cell diffs, then form diffs, then sheet diffs.
            return OrderDiffs(cellDiffs, missingFormDiffs, additionalMissingSheets);
        }

        /// <summary>
        /// Both sets are reduced to form-instance ids. SymmetricExceptWith leaves forms present on
        /// exactly one side, e.g. baseline {A, B} and comparison {B, C} give {A, C}: A is reported
        /// missing from the comparison and C missing from the baseline.
        /// </summary>
        private List<Diff> GetMissingFormDiffs(HashSet<IUniformId> comparisonSheetIds)
        {
            // Finalize the sheet id to the form level
            var localFormIds =
                new HashSet<IUniformId>(_sheetInfo.Keys.Select(x => x.GetParentId(FormsetUniformIdAxis.FormInstance)));
            var anyForm = new HashSet<IUniformId>(comparisonSheetIds.Select(x => x.GetParentId(FormsetUniformIdAxis.FormInstance)));
            anyForm.SymmetricExceptWith(localFormIds);

            var missingFormDiffs = new List<Diff>();
            foreach (IUniformId missingFormId in anyForm)
            {
                if (localFormIds.Contains(missingFormId))
                    missingFormDiffs.Add(new Diff(missingFormId, DiffType.AbsentForm, "Form not found in comparison: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Comparison
                    });
                else
                    missingFormDiffs.Add(new Diff(missingFormId, DiffType.AbsentForm, "Form not found in baseline: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Baseline
                    });
            }

            return missingFormDiffs;
        }

        /// <summary>
        /// Gets the diffs between this instance and another instance (typically representing an older baseline loaded from disk).
        /// </summary>
        /// <param name="other">The other.</param>
        public IEnumerable<Diff> GetDiffs(RegressionFormset other)
        {
            // Union of sheet ids from both archives. Here this instance is the baseline and other
            // is the comparison.
            var sheetIds = new HashSet<IUniformId>(_sheetInfo.Keys.Concat(other._sheetInfo.Keys));
            // Starts as every form directory from either side. A directory is removed as soon as
            // one sheet of it is found on both sides, so the directories left over belong to forms
            // with no sheet in common.
            HashSet<string> formDirs = new HashSet<string>(GetFormDirs().Concat(other.GetFormDirs()));

            var missingSheetDiffs = new List<Diff>();
            var cellDiffs = new List<Diff>();

            foreach (IUniformId sheetId in sheetIds)
            {
                string baselineHash;
                if (!_sheetInfo.TryGetValue(sheetId, out baselineHash))
                {
                    missingSheetDiffs.Add(new Diff(sheetId, DiffType.AbsentSheet, "Sheet not found in baseline: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Baseline
                    });
                    continue;
                }

                string comparisonHash;
                if (!other._sheetInfo.TryGetValue(sheetId, out comparisonHash))
                {
                    missingSheetDiffs.Add(new Diff(sheetId, DiffType.AbsentSheet, "Sheet not found in comparison: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Comparison
                    });
                    continue;
                }

                // Removing here is what narrows formDirs down to fully missing forms for
                // ConsolidateMissingForms.
                string formDir = GetFormDir(sheetId);
                formDirs.Remove(formDir);

                if (baselineHash != comparisonHash)
                {
                    // The last id segment is the sheet name, which joins the form directory to
                    // give the archive entry path.
                    string name = sheetId.Segment.GetValue<string>();
                    string path = "{0}/{1}".FormatWith(formDir, name);
                    RegressionSheet baseline = GetSheet(path);
                    RegressionSheet comparison = other.GetSheet(path);
                    // A hash can exist without a readable entry, for example when the entry lookup
                    // fails, so this yields an Unknown diff instead of comparing.
                    if (baseline == null || comparison == null)
                    {
                        cellDiffs.Add(new Diff(sheetId, DiffType.Unknown, "Could not find sheet entry: {id}"));
                        continue;
                    }

                    IEnumerable<Diff> diff = baseline.GetDiffs(comparison);
                    cellDiffs.AddRange(diff);
                }
            }

            // Replaces missingSheetDiffs with only the sheets whose form is not fully missing, and
            // returns one form diff per fully missing form.
            IEnumerable<Diff> missingFormDiffs = ConsolidateMissingForms(ref missingSheetDiffs, formDirs);
            return OrderDiffs(cellDiffs, missingFormDiffs, missingSheetDiffs);
        }

        /// <summary>
        /// Used as a method group key for OrderBy and ThenBy below.
        /// </summary>
        private IUniformId DiffId(Diff diff)
        {
            return diff.Id;
        }

        /// <summary>
        /// Each group is sorted on its own: cell diffs by id, and missing forms and missing sheets
        /// by AppliesTo then id. The sequences are deferred until enumerated.
        /// </summary>
        private IEnumerable<Diff> OrderDiffs(IEnumerable<Diff> cellDiffs, IEnumerable<Diff> missingFormDiffs,
            IEnumerable<Diff> missingSheetDiffs)
        {
            return
                cellDiffs.OrderBy(DiffId)
                    .Concat(missingFormDiffs.OrderBy(x => x.AppliesTo).ThenBy(DiffId))
                    .Concat(missingSheetDiffs.OrderBy(x => x.AppliesTo).ThenBy(DiffId)
                );
        }

        /// <summary>
        /// Gets the dir paths in the zip file corresponding to each form.
        /// e.g. - "Form_1_123456"
        /// </summary>
        private IEnumerable<string> GetFormDirs()
        {
            return _sheetInfo.Keys.Select(GetFormDir);
        }

        /// <summary>
        /// Gives the same "Name_InstanceId" prefix used for entry paths in WriteToZip.
        /// </summary>
        private string GetFormDir(IUniformId sheetId)
        {
            FormKey parentForm = sheetId.GetParentId(FormsetUniformIdAxis.FormInstance).Segment.GetValue<FormKey>();
            return "{0}_{1}".FormatWith(parentForm.Name, parentForm.InstanceId);
        }

        /// <summary>
        /// Consolidate form diffs from sheet diffs.
        /// </summary>
        /// <param name="missingSheetDiffs">The missing sheet diffs.</param>
        /// <param name="missingFormDirs">The missing form directories.</param>
        private IEnumerable<Diff> ConsolidateMissingForms(ref List<Diff> missingSheetDiffs, IEnumerable<string> missingFormDirs)
        {
            // Rebuilds a form-instance id from a directory name by turning every underscore into a
            // colon, e.g. "W2_3" gives "{Id}/Form[FormKey=W2:3]".
            var missingForms = missingFormDirs
                .Select(x => UniformId.FromCanonicalString("{0}/Form[FormKey={1}]".FormatWith(Id, x.Replace('_', ':'))))
                .ToList();
            var encoutnteredForms = new List<IUniformId>(missingForms.Count);

            var missingFormSheets = new List<Diff>();
            var missingSheets = new List<Diff>();

            foreach (Diff diff in missingSheetDiffs)
            {
                // Made portable so it can be matched against the ids built from directory names.
                IUniformId form = diff.Id.GetParentId(FormsetUniformIdAxis.FormInstance).CreatePortableId();

                // Only the first sheet diff of a fully missing form creates the form diff; later
                // sheets of that form are dropped here.
                if (encoutnteredForms.Contains(form))
                    continue;

                if (missingForms.Contains(form))
                {
                    encoutnteredForms.Add(form);
                    missingForms.Remove(form);

                    // The side named in the text and AppliesTo comes from the first sheet diff met
                    // for that form.
                    var text = "Form not found in {0}: {1}".FormatWith(diff.AppliesTo.ToString().ToLower(), form);
                    var formDiff = new Diff(form, DiffType.AbsentForm, text)
                    {
                        AppliesTo = diff.AppliesTo
                    };
                    missingFormSheets.Add(formDiff);
                }
                else
                {
                    missingSheets.Add(diff);
                }
            }

            // Through the ref parameter, the caller's list now holds only sheets of forms that are
            // not fully missing.
            missingSheetDiffs = missingSheets;
            return missingFormSheets;
        }

        public FormMasterId GetFormId(string name)
        {
            FormMasterId id;
            // Null means the name was not in the "Forms" entry or the archive was never loaded
            // through Load.
            if (!_formInfos.TryGetValue(name, out id))
                return null;

            return id;
        }

        public RegressionSheet GetSheet(IUniformId sheetId)
        {
            // Form key from the form-instance parent and sheet name from the last segment together
            // give the entry path.
            FormKey formKey = sheetId.GetParentId(FormsetUniformIdAxis.FormInstance).Segment.GetValue<FormKey>();
            string sheetName = sheetId.Segment.GetValue<string>();
            return GetSheet(formKey, sheetName);
        }

        public RegressionSheet GetSheet(FormKey formKey, string sheetName)
        {
            return GetSheet(formKey.Name, formKey.InstanceId, sheetName);
        }

        public RegressionSheet GetSheet(string formName, int formInstance, string sheetName)
        {
            string path = "{0}_{1}/{2}".FormatWith(formName, formInstance, sheetName);
            return GetSheet(path);
        }

        private RegressionSheet GetSheet(string entryName)
        {
            // FindEntry is called with ignoreCase true and gives a negative index when no entry
            // matches, which becomes null here.
            int index = Crz.FindEntry(entryName, true);
            if (index < 0)
                return null;

            using (Stream stream = Crz.GetInputStream(index))
            {
                // RegressionSheet.Load reads the whole sheet before the entry stream is disposed.
                return RegressionSheet.Load(stream);
            }
        }

        /// <summary>
        /// Writes the file to the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public void WriteToFile(string fileName)
        {
            using (ZipFile outputFile = ZipFile.Create(fileName))
            {
                // Copies every entry of Crz into a new archive under its same name, buffering each
                // in memory and committing one update per entry.
                IEnumerator enumerator = Crz.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    var entry = (ZipEntry)enumerator.Current;
                    Stream input = Crz.GetInputStream(entry);
                    using (var sb = new MemoryStream())
                    {
                        input.CopyTo(sb);
                        outputFile.BeginUpdate();
                        outputFile.Add(new StreamDataSource(sb), entry.Name);
                        outputFile.CommitUpdate();
                    }
                }

                outputFile.Close();
            }
        }

        private static void RestoreCycling(IFormset formset)
        {
            // Overrides are cleared on every form before one recalculation of the whole formset.
            formset.Forms.ForEach(RestoreCycling);
            formset.Recalculate(false);
        }

        private static void RestoreCycling(IForm form)
        {
            // Named cells and cells listed in the cycling table columns are merged. Names that
            // resolve to no cell give nulls, which WhereNotNull drops.
            CyclingCellNames.Select(form.GetCellByName)
                .Concat(CyclingTableRanges.SelectMany(c => GetCellsInRange(form, c.Item1, c.Item2)))
                .WhereNotNull()
                .ForEach(c => c.ClearOverride());
        }

        private static IEnumerable<ICell> GetCellsInRange(IForm form, string tableName, string col)
        {
            ITable table = form.GetTable(tableName);
            if (table == null)
                return Enumerable.Empty<ICell>();

            // Rows are read from 1 to NumRows. Empty or error elements are skipped, and a value
            // such as "A1,B2" yields the cells named A1 and B2, with empty pieces between commas
            // ignored.
            return Enumerable.Range(1, table.NumRows)
                .Select(row => table.GetElement(row, col))
                .Where(e => e != null && !e.Value.IsError)
                .SelectMany(e => e.Value.AsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(form.GetCellByName));
        }
    }
}
