/*
 * Provides convenience operations on a formset: lookups of forms and named-reference ids,
 * disposable scopes that act on the formset's Modified flag when disposed, a CSV dump of formula
 * cells, and shortcuts for adding forms. The two scope methods share one pattern: if the formset
 * is already modified when the scope opens, they return an empty disposable and do nothing.
 * Otherwise the work happens only when the returned object is disposed. The id lookups walk the
 * uniform-id tree and return null at the first missing step.
 */
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Text;
using Sollavo.Core;
using Sollavo.Core.Serialization;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.StoredFormset;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms
{
    public static class IFormsetExtensions
    {
        public static IObservable<ICell> ObserveCellValue(this IFormset formset, FormKey key, params string[] cellNames)
        {
            return formset.ObserveCellValue(key, cellNames);
        }


        /// <summary>
        /// True only when GetForm finds a form under this name.
        /// </summary>
        public static bool IsFormLoaded(this IFormset formset, string formName)
        {
            var form = formset.GetForm(formName);
            return form != null;
        }

        /// <summary>
        /// On dispose, the formset's modified flag is cleared, so edits made inside a using block
        /// do not leave it marked modified. If it was already modified on entry, that state is
        /// kept. The reason argument must be non-empty or this throws.
        /// </summary>
        public static IDisposable CreateNonModificationScope(this IFormset formset, string reason)
        {
            if (formset == null)
                throw new ArgumentNullException(nameof(formset), "formset is null.");
            if (string.IsNullOrEmpty(reason))
                throw new ArgumentException("reason is null or empty.", nameof(reason));

            if (formset.Modified)
                return Disposable.Empty;

            return Disposable.Create(() => formset.ClearModified());
        }


        /// <summary>
        /// Wraps Close in a disposable, so a using block closes the formset when it exits.
        /// </summary>
        public static IDisposable CloseOnDispose(this IFormset formset)
        {
            return Disposable.Create(() => formset.Close());
        }

        /// <summary>
        /// If the formset was clean on entry, disposal saves its persistable data through the
        /// repository, but only when something marked it modified inside the scope. If it was
        /// already modified on entry, nothing is saved.
        /// </summary>
        public static IDisposable CreateSilentSaveScope(this IFormset formset, IStoredFormsetRepository formsetRepository,
            string reason)
        {
            if (formset == null)
                throw new ArgumentNullException(nameof(formset), "formset is null.");
            if (string.IsNullOrEmpty(reason))
                throw new ArgumentException("reason is null or empty.", nameof(reason));

            if (formset.Modified)
                return Disposable.Empty;

            return Disposable.Create(() =>
            {
                if (formset.Modified == false)
                    return;

                formsetRepository.Save(formset.GetPeristableData());
            });
        }


        /// <summary>
        /// Looks up the form instance by key; returns null if no such form exists.
        /// </summary>
        public static IUniformId GetFormId(this IFormset formset, FormKey key)
        {
            var form = formset.GetChild(FormsetUniformIdAxis.FormInstance, key);
            return form?.UniformId;
        }

        /// <summary>
        /// Form instance, then global name. A missing form, a form that is not navigable, or an
        /// unknown name all give null.
        /// </summary>
        public static IUniformId GetFormNamedReferenceId(this IFormset formset, FormKey key, string name)
        {
            var form = formset.GetChild(FormsetUniformIdAxis.FormInstance, key) as INavigableByUniformId;
            var nref = form?.GetChild(FormsetUniformIdAxis.GlobalName, name);
            return nref?.UniformId;
        }

        /// <summary>
        /// Form instance, then sheet, then the name local to that sheet; the null-conditional chain
        /// returns null at any missing step.
        /// </summary>
        public static IUniformId GetSheetNamedReferenceId(this IFormset formset, FormKey key, string sheetName, string name)
        {
            var form = formset.GetChild(FormsetUniformIdAxis.FormInstance, key) as INavigableByUniformId;
            var sheet = form?.GetChild(FormsetUniformIdAxis.Sheet, sheetName) as INavigableByUniformId;
            return sheet?.GetChild(FormsetUniformIdAxis.LocalName, name)?.UniformId;
        }

        /// <summary>
        /// Writes a header row and then one CSV row per cell that has a formula, visiting forms and
        /// sheets in sorted order. Cells holding only an entered value are skipped.
        /// </summary>
        public static void DumpCalcsForRegression(this IFormset formset, Stream stream)
        {
            var writer = new StreamWriter(stream, Encoding.UTF8);
            using (var csvWriter = new CsvWriter(writer))
            {
                csvWriter.WriteLine("Form", "Instance", "Sheet", "Position", "CalculatedValue", "EnteredValue", "Formula");
                foreach (var form in ((IFormProvider)formset).Forms.SortedItems)
                {
                    foreach (var sheet in ((ISheetProvider)form).Sheets.SortedItems)
                    {
                        foreach (var calc in sheet.SpreadsheetCells.Items)
                        {
                            if (calc.FormulaSlot.Formula != null)
                            {
                                var formula = calc.UnparseFormula();

                                csvWriter.WriteLine(
                                    form.Id.Name,
                                    form.Id.InstanceId.ToString(), 
                                    sheet.Name, calc.Position.ToString(), calc.CalculatedValue.ToDebugString(),
                                    calc.EnteredValue.ToDebugString(), formula);
                            }
                        }
                    }
                }
            }

            // Flushes the StreamWriter after the CSV writer block ends, so the buffered text
            // reaches the stream.
            writer.Flush();
        }

        /// <summary>
        /// Builds the master id from the name with -1 as its number, and passes null as the second
        /// argument.
        /// </summary>
        public static IForm AddForm(this IFormset formset, string name)
        {
            return formset.AddForm(FormMasterId.Create(-1, name), null);
        }

        /// <summary>
        /// Same as the formset's own AddForm, with null for the middle argument and the caller's
        /// instance id.
        /// </summary>
        public static IForm AddForm(this IFormset formset, FormMasterId masterId, int instanceId)
        {
            return formset.AddForm(masterId, null, instanceId);
        }
    }
}
