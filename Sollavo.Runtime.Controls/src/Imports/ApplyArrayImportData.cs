/*
 * Copies rows of imported text into a named array cell on a form, converting each value to the
 * type declared for its column. A caller first passes the operation, the rows and the column map
 * to SetImportData, then calls Apply, which runs the work on a separate task. Progress goes out as
 * Started, one ItemImported per row, then Completed or Aborted. RoundDigits is read once at
 * construction, and ToVariant is the static conversion step, also usable on its own.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.Runtime.Controls.Imports
{
    public class ApplyArrayImportData : IApplyImportDataProvider
    {
        private readonly IFormset _formset;
        private readonly ImportDefinition _importDefinition;

        /// <summary>
        /// These protected fields stay unset until SetImportData runs, and Apply reads them, so
        /// SetImportData must come first.
        /// </summary>
        protected ApplyArrayDataOperation _operation;
        protected ImportData _importData;
        /// <summary>
        /// Keys are 1-based field positions in an import row, because the loop subtracts 1; values
        /// name the target array column and give its type.
        /// </summary>
        protected IDictionary<int, ImportColumn> _columnIndexesToNames;
        protected IProgress<ImportDataEventArgs> _progress;
        protected CancellationToken _cancellationToken;

        /// <summary>
        /// Stays 0 when the definition's form has no ImportRounding cell; nothing in this class
        /// reads it after construction.
        /// </summary>
        public int RoundDigits { get; protected set; }

        public ApplyArrayImportData(IFormset formset, ImportDefinition importDefinition)
        {
            _formset = formset;
            _importDefinition = importDefinition;

            var cell = importDefinition?.Form?.GetCellByName("ImportRounding");

            if (cell != null)
                RoundDigits = cell.Value.AsInt32;
        }

        /// <summary>
        /// Leaves _formset and _importDefinition null, so ApplyI stops right after reporting
        /// Started.
        /// </summary>
        protected ApplyArrayImportData() { }

        public void SetImportData(ApplyArrayDataOperation operation, ImportData importData, IDictionary<int, ImportColumn> columnIndexesToNames)
        {
            _operation = operation;
            _columnIndexesToNames = columnIndexesToNames;
            _importData = importData;
        }

        /// <summary>
        /// Reads the token stored by ApplyI; before Apply has run it is the default token, so this
        /// is false.
        /// </summary>
        public bool IsCancellationRequested => _cancellationToken.IsCancellationRequested;

        public virtual Task Apply(IProgress<ImportDataEventArgs> progress, CancellationToken cancellationToken)
        {
            // The token is not handed to StartNew, so cancellation is seen only by the per-row
            // check in ApplyI.
            return Task.Factory.StartNew(() => ApplyI(progress, cancellationToken));
        }

        private void ApplyI(IProgress<ImportDataEventArgs> progress, CancellationToken cancellationToken)
        {
            _progress = progress;
            _cancellationToken = cancellationToken;

            ReportProgress(ImportDataEvent.Started);

            if (_formset == null)
                return;

            if (_importDefinition == null)
                return;

            if (_importDefinition.Form == null)
                return;

            var cell = _importDefinition.Form.GetCellByName(_importDefinition.ArrayName);

            // The cell value must report itself as a data array before its rows are touched;
            // otherwise nothing is changed.
            if (cell == null || !cell.Value.CellDataArray().IsCellDataArray)
                return;

            var array = cell.Value.CellDataArray();

            if (array == null)
                return;

            var numRowsImport = _importData.Count;
            int firstInsertedRowIndex;
            var numRowsToInsert = numRowsImport;

            // Array rows are 1-based. For an array with 5 rows and 3 import rows, Replace deletes
            // rows 1 to 5 and writes rows 1 to 3, while any other operation writes rows 6 to 8.
            if (_operation == ApplyArrayDataOperation.Replace)
            {
                firstInsertedRowIndex = 1;
                array.DeleteRows(1, array.NumRows);
            }
            else
            {
                firstInsertedRowIndex = array.NumRows + 1;
            }

            // All target rows are inserted in one call before any values are written.
            if (numRowsToInsert > 0)
                array.InsertRows(firstInsertedRowIndex, numRowsToInsert);

            for (var importRow = 0; importRow < numRowsImport; importRow++)
            {
                // Checked once per row, so the row being written always finishes.
                if (IsCancellationRequested)
                {
                    ReportProgress(ImportDataEvent.Aborted);
                    return;
                }

                foreach (var columnIndex in _columnIndexesToNames)
                {
                    var arrayColumn = array.FindColumn(columnIndex.Value.Name);

                    // A result below 1 means the array has no column of that name; that import
                    // column is skipped for every row.
                    if (arrayColumn < 1)
                        continue;

                    // For key 3 this reads index 2 of the row, which is its third field.
                    var variant = ToVariant( _importData[importRow][columnIndex.Key - 1], columnIndex.Value.Type);

                    // A null result leaves the item unwritten and uncreated, so that cell stays
                    // empty.
                    if (variant != null)
                        array.GetOrCreateItem(MatrixPos.Create(firstInsertedRowIndex, arrayColumn), out _).Value = variant;
                }

                ReportProgress(ImportDataEvent.ItemImported);
                firstInsertedRowIndex++;
            }

            // The form is marked modified only after every row is written; an aborted run returns
            // before this.
            _importDefinition.Form.SetModified();
            ReportProgress(ImportDataEvent.Completed);
        }

        public static Variant ToVariant(string str, Type type)
        {
            Variant variant;
            var textVariant = Variant.Create(str);
            try
            {
                if (typeof(bool) == type)
                {
                    // Blank text gives null; any other text becomes the marker value "X", whatever
                    // the text says.
                    if(str.IsNullOrWhiteSpace())
                        return null;

                    variant = "X";
                }
                else if (typeof(DateTime) == type)
                {
                    // Text that cannot be read as a date throws here, and the catch stores the
                    // original text instead.
                    variant = Variant.Create(textVariant.AsDateTime);
                }
                else if (typeof(double) == type)
                {
                    var result = textVariant.TryAsDouble;

                    // Unparseable text and zero both give null, so the cell stays empty. Other
                    // values are kept as read, so 2.6 stays 2.6.
                    if (result.IsFailure || result.Value == 0)
                        return null;

                    variant = Variant.Create(textVariant.AsDouble);
                }
                else if (typeof(decimal) == type)
                {
                    // Same rule as the double case: a failed parse or zero gives null.
                    var result = textVariant.TryAsDecimal;

                    if (result.IsFailure || result.Value == 0)
                        return null;

                    variant = Variant.Create(textVariant.AsDecimal);
                }
                else
                {
                    // Only an exactly empty string is dropped; whitespace-only text is kept as
                    // text.
                    if(textVariant.AsString == string.Empty)
                        return null;

                    variant = textVariant;
                }
            }
            catch (Exception)
            {
                // Any conversion exception falls back to storing the raw text unchanged.
                variant = textVariant;
            }

            return variant;
        }

        protected void ReportProgress(ImportDataEvent evt)
        {
            // With no progress sink, events are dropped without error.
            if (_progress == null)
                return;

            var e = new ImportDataEventArgs(evt);
            _progress.Report(e);
        }
    }
}
