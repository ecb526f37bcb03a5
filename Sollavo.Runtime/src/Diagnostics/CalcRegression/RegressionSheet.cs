using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    public class RegressionSheet : RegressionBase
    {
        public string Name { get; private set; }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so both constructors reject input that lists
        /// the same cell id twice.
        /// </summary>
        private readonly Dictionary<IUniformId, RegressionCell> _cells = new Dictionary<IUniformId, RegressionCell>();

        public RegressionSheet(ISheet sheet, bool regressStaticValues = false)
        {
            this.Id = sheet.UniformId;
            this.Name = sheet.Name;

            foreach (var cell in sheet.Cells)
            {
                // By default, cells with a static value are skipped; regressStaticValues records
                // them as well.
                if (regressStaticValues || !cell.HasStaticValue)
                {
                    var newCell = new RegressionCell(cell);
                    _cells.Add(newCell.Id, newCell);
                }
            }
        }

        internal RegressionSheet(IEnumerable<RegressionCell> cells)
        {
            // The sheet id is the Sheet-axis parent of the first cell's id, and Name is read from
            // that id's segment. With no cells, both stay unset.
            if(cells.IsNullOrEmpty()) return;

            this.Id = cells.First().Id.GetParentId(FormsetUniformIdAxis.Sheet);
            this.Name = this.Id.Segment.GetValue<string>();
            foreach (RegressionCell regressionCell in cells)
            {
                _cells.Add(regressionCell.Id, regressionCell);
            }
        }

        public IEnumerable<IUniformId> CellIds
        {
            get
            {
                return _cells.Keys;
            }
        }

        public RegressionCell GetCell(IUniformId cellId)
        {
            RegressionCell outRegressionCell;

            if (_cells.TryGetValue(cellId, out outRegressionCell))
            {
                return outRegressionCell;
            }

            return null;
        }

        /// <summary>
        /// This sheet is the baseline and other is the comparison. An id missing here gives an
        /// AbsentCell diff that applies to Baseline, and one missing in other gives a diff that
        /// applies to Comparison. A shared id adds a diff only when RegressionCell.GetDiff returns
        /// one. The order of the diffs follows the HashSet's enumeration.
        /// </summary>
        public IEnumerable<Diff> GetDiffs(RegressionSheet other)
        {
            HashSet<IUniformId> allCellIds = new HashSet<IUniformId>(this.CellIds.Concat(other.CellIds));
            List<Diff> diffs = new List<Diff>();

            foreach (IUniformId cellId in allCellIds)
            {
                RegressionCell thisCell = GetCell(cellId);
                if (thisCell == null)
                {
                    diffs.Add(new Diff(cellId, DiffType.AbsentCell, "Cell not found in baseline: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Baseline
                    });
                    continue;
                }

                RegressionCell otherCell = other.GetCell(cellId);
                if (otherCell == null)
                {
                    diffs.Add(new Diff(cellId, DiffType.AbsentCell, "Cell not found in compared: {id}")
                    {
                        AppliesTo = DiffAppliesTo.Comparison
                    });
                    continue;
                }

                Diff diff = thisCell.GetDiff(otherCell);
                if (diff != null)
                {
                    diffs.Add(diff);
                }
            }

            return diffs;
        }

        /// <summary>
        /// Writes the SheetId header, which Load requires before any cell, then each cell in
        /// dictionary order.
        /// </summary>
        public void Write(TextWriter writer)
        {
            writer.Write("SheetId: ");
            writer.WriteLine(Id);

            foreach (RegressionCell regressionCell in _cells.Values)
            {
                regressionCell.Write(writer);
            }
        }

        internal static RegressionSheet Load(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                return Load(reader);
            }
        }

        /// <summary>
        /// cell is the cell being built, valueStrings holds its pending value lines, and
        /// cellLineStart is used only in error messages. Example: the lines SheetId: S, I: A1, V: x
        /// and a blank line give one cell with id S/MatrixCell[Position=A1] and a value built from
        /// the single line x.
        /// </summary>
        public static RegressionSheet Load(TextReader reader)
        {
            List<RegressionCell> cells = new List<RegressionCell>();
            RegressionCell cell = null;
            int cellLineStart = 0;

            int lineNum = 0;
            List<string> valueStrings = null;
            string sheetIdentifier = null;

            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                {
                    break;
                }

                lineNum++;

                // A blank line turns the pending value lines into the cell's value and adds the
                // cell. With no value pending, the blank line is skipped and any started cell
                // stays open.
                if (line.IsNullOrEmpty())
                {
                    if (valueStrings != null)
                    {
                        var value = RegressionValue.FromReadableLines(valueStrings);
                        cell.Value = value;
                        valueStrings = null;

                        cells.Add(cell);
                        cell = null;
                    }

                    continue;
                }

                // Once a value has started, every further non-empty line is kept as a continuation
                // line, such as array header and row lines, and the prefix checks below still run
                // on it.
                if (valueStrings != null)
                {
                    valueStrings.Add(line);
                }

                if (line.StartsWith("I: "))
                {
                    if (cell != null)
                    {
                        throw new ArgumentException("Encountered 'Id', but previous cell was not completed.  Started reading last cell at line {0}.".FormatWith(cellLineStart));
                    }

                    if (sheetIdentifier == null)
                    {
                        throw new ArgumentException("Encountered 'Id', but SheetId has not been set.");
                    }

                    string cellIdentifier = line.Substring(3);
                    cellIdentifier = "{0}/MatrixCell[Position={1}]".FormatWith(sheetIdentifier, cellIdentifier);

                    cell = new RegressionCell(UniformId.FromCanonicalString(cellIdentifier));
                    cellLineStart = lineNum;
                }
                else if (line.StartsWith("N: "))
                {
                    if (cell == null)
                    {
                        throw new ArgumentNullException("{0} encountered, but cell was not started.  Last cell started at line {1}.".FormatWith("'Name'", cellLineStart));
                    }

                    cell.Name = line.Substring(3);
                }
                else if (line.StartsWith("F: "))
                {
                    if (cell == null)
                    {
                        throw new ArgumentNullException("{0} encountered, but cell was not started.  Last cell started at line {1}.".FormatWith("'Formula'", cellLineStart));
                    }

                    cell.Formula = line.Substring(3);
                }
                else if (line.StartsWith("S: "))
                {
                    if (cell == null)
                    {
                        throw new ArgumentNullException("{0} encountered, but cell was not started.  Last cell started at line {1}.".FormatWith("'StaticValue'", cellLineStart));
                    }

                    // An S line sets the static flag and is rewritten as a V line, so the separate
                    // if below starts its value the same way.
                    cell.HasStaticValue = true;
                    line = "V: {0}".FormatWith(line.Substring(3));
                }

                // This is a plain if rather than an else-if so that a rewritten S line lands here
                // too. Each V line starts a fresh list holding its text after the prefix.
                if (line.StartsWith("V: "))
                {
                    if (cell == null)
                    {
                        throw new ArgumentNullException("{0} encountered, but cell was not started.  Last cell started at line {1}.".FormatWith("'Value'", cellLineStart));
                    }

                    valueStrings = new List<string>();
                    valueStrings.Add(line.Substring(3));
                }
                else if (line.StartsWith("SheetId: "))
                {
                    if (sheetIdentifier != null)
                    {
                        throw new InvalidDataException("SheetId already set.  Duplicate Id at line {0}.".FormatWith(lineNum));
                    }

                    sheetIdentifier = line.Substring(9);
                }
            }

            // A cell still open at the end of input is rejected, for example one whose value was
            // not followed by a blank line.
            if (cell != null)
            {
                throw new InvalidOperationException("Cell did not finish loading.  Started reading last cell at line {0}.".FormatWith(cellLineStart));
            }

            return new RegressionSheet(cells);
        }
    }
}
