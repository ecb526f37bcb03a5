/*
 * Writes imported rows of strings into a detail table on a background task and reports progress as
 * it goes. Apply starts ApplyI, which reads the rows, the column map and the append-or-replace
 * operation from fields inherited from ApplyArrayImportData, so these must be set before Apply is
 * called. In replace mode the table is emptied first. Then each source row adds one table row, and
 * each mapped cell is converted by ToRuntimeValue to the target column's type before being stored.
 * Progress goes out as Started, one ItemImported per row, then Completed, or Aborted on
 * cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// Represends a Detail Table Import.
    /// </summary>
    public class ApplyDetailTableImportData : ApplyArrayImportData
    {
        /// <summary>
        /// Form that owns the detail table; it is flagged modified only after every row has been
        /// written.
        /// </summary>
        private readonly IForm _importForm;
        private readonly IDetailTable _detailTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyDetailTableImportData"/> class.
        /// </summary>
        /// <param name="detailTable">The detail table.</param>
        /// <param name="importForm">The import form.</param>
        public ApplyDetailTableImportData(IDetailTable detailTable, IForm importForm)
        {
            _detailTable = detailTable;
            _importForm = importForm;
        }


        /// <summary>
        /// Applies the specified progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public override Task Apply(IProgress<ImportDataEventArgs> progress, CancellationToken cancellationToken)
        {
            // Runs ApplyI on a new task through Task.Factory.StartNew; the returned task finishes
            // when ApplyI returns, whether it completed, aborted or found no table.
            return Task.Factory.StartNew(() => ApplyI(progress, cancellationToken));
        }


        private void ApplyI(IProgress<ImportDataEventArgs> progress, CancellationToken cancellationToken)
        {
            // Stores the progress sink and token in inherited fields so that ReportProgress and
            // IsCancellationRequested, used below, act on this run.
            _progress = progress;
            _cancellationToken = cancellationToken;

            ReportProgress(ImportDataEvent.Started);

            // With no table, Started has already been reported but neither Completed nor Aborted
            // follows, and the form is not marked modified.
            if (_detailTable == null)
            {
                return;
            }

            int dataRows = _importData.Count; //n-rows

            // Replace removes every existing row before any row is added; Append keeps them and
            // adds the new rows after.
            if (_operation == ApplyArrayDataOperation.Replace)
            {
                int rows = _detailTable.Data.Count;
                if (rows > 0)
                {
                    // Deletes from the highest index down so each Delete(i) targets an index that
                    // earlier deletions have not shifted; deleting upward from 0 would skip rows
                    // as the remaining ones move down.
                    for (int i = rows - 1; i >= 0; i--)
                    {
                        _detailTable.Delete(i);
                    }
                }
            }

            for (int i = 0; i < dataRows; i++) //start from row
            {
                // Cancellation is checked once per source row, before that row is added; rows
                // already written stay in the table, and SetModified and Completed are skipped.
                if (IsCancellationRequested)
                {
                    ReportProgress(ImportDataEvent.Aborted);
                    return;
                }

                //Add rows to detail
                _detailTable.Add(1);

                // Each entry maps a 1-based source column position to a target column; entries
                // whose Name is not a column of this table are ignored.
                foreach (KeyValuePair<int, ImportColumn> col in _columnIndexesToNames) //loop through colums
                {
                    if (_detailTable.Columns.FirstOrDefault(c => c.Name == col.Value.Name) != null)
                    {
                        //Get the value from the source column (column keys are 1-based) converted to the column type
                        RuntimeValue value = ToRuntimeValue(_importData[i][col.Key - 1], col.Value.Type);
                        // A null value (empty text, or a zero number for double and decimal
                        // columns) leaves that cell of the new row unset.
                        if (value != null)
                        {
                            // Takes the last DetailRowView in the table's data view as the row
                            // just added by Add(1); the value is written only if that view reports
                            // a valid index.
                            DetailRowView rowview = _detailTable.Data.DataView.OfType<DetailRowView>().Last();

                            //Set value for row [i] and col [Col.Value.Name]
                            if (rowview.IsValidIndex)
                            {
                                rowview[col.Value.Name] = value;
                            }
                        }
                    }
                }

                // Reported once per source row, even when none of its cells were written.
                ReportProgress(ImportDataEvent.ItemImported);
            }

            //This sets the form modified...
            _importForm.SetModified();

            ReportProgress(ImportDataEvent.Completed);
        }

        /// <summary>
        /// To the runtime value.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static RuntimeValue ToRuntimeValue(string str, Type type)
        {
            // Stays null unless a branch assigns it; the catch below falls back to the unconverted
            // value rv.
            RuntimeValue value = null;
            RuntimeValue rv = RuntimeValue.Create(str);
            try
            {
                // DateTime has no empty check: the converted date is returned as is.
                if (typeof(DateTime) == type)
                {
                    value = RuntimeValue.Create(rv.AsDateTime);
                }
                else if (typeof(double) == type)
                {
                    // A double or decimal that reads as 0 is treated like a missing value and
                    // returns null, so ApplyI leaves the cell unset instead of storing zero; for
                    // example, a decimal column with AsDecimal 0 gives null, while 12.5 gives a
                    // decimal RuntimeValue of 12.5.
                    if (rv.AsDouble == 0)
                    {
                        return null;
                    }

                    value = RuntimeValue.Create(rv.AsDouble);
                }
                else if (typeof(decimal) == type)
                {
                    if (rv.AsDecimal == 0)
                    {
                        return null;
                    }

                    value = RuntimeValue.Create(rv.AsDecimal);
                }
                else
                {
                    // Any other type, including string, keeps the original RuntimeValue, except
                    // that empty text returns null.
                    if (rv.AsString == String.Empty)
                    {
                        return null;
                    }
                    else
                    {
                        value = rv;
                    }
                }
            }
            catch (Exception)
            {
                // If reading the value as the requested type throws, the value created from str is
                // returned unconverted, so a cell that cannot be parsed is still written.
                value = rv;
            }
            return value;
        }
    }
}
