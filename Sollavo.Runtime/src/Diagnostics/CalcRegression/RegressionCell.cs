using System;
using System.IO;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    /// <summary>
    /// Represents a cell snapshot
    /// </summary>
    public class RegressionCell : RegressionBase
    {
        string _formula;

        /// <summary>
        /// Gets the local name of the cell
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the formula of the cell
        /// </summary>
        public string Formula
        {
            get { return _formula ?? string.Empty; }
            // Control characters are escaped so the formula stays on one line in the text output;
            // a null value throws.
            internal set { _formula = value.Replace("\r", @"\r").Replace("\n", @"\n").Replace("\t", @"\t"); }
        }

        /// <summary>
        /// Gets a flag indicating wether this cell hat a static value or is calculated
        /// </summary>
        public bool HasStaticValue { get; internal set; }

        /// <summary>
        /// Gets the value of the regression cell
        /// </summary>
        public RegressionValue Value { get; internal set; }


        internal RegressionCell(IUniformId id)
            : base()
        {
            Id = id;
        }


        public RegressionCell(ICell cell)
        {
            Id = cell.UniformId;
            Name = cell.GetCellName();
            // danger, user-code-execution!!!
            try
            {
                Formula = cell.Formula;
            }
            catch (System.Exception)
            {
                // ignore user-code-execution errors
            }
            HasStaticValue = cell.HasStaticValue;
            Value = new RegressionValue(cell.Value.Variant);
        }


        /// <summary>
        /// Compares with another cell
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Readable and documented code")]
        public Diff GetDiff(RegressionCell other)
        {
            // Checks are made in order (static state, then formula, then value), and only the
            // first difference is reported.
            if (HasStaticValue != other.HasStaticValue)
                return new Diff(this, other, DiffType.CellStaticValueState);

            if (!Formula.Equals(other.Formula))
                return new Diff(this, other, DiffType.CellFormula);

            var diff = Value.GetDiff(other.Value);

            if (diff != null)
                return new Diff(this, other, diff);

            return null;
        }


        internal void Write(TextWriter writer)
        {
            // Requires the id's segment to hold a MatrixPos.
            writer.WriteLine("I: " + Id.Segment.GetValue<MatrixPos>().ToString(false, false));
            writer.WriteLine("N: " + Name);

            if (!Formula.IsNullOrEmpty())
                writer.WriteLine("F: " + Formula);

            // The prefix tells static values (S) apart from calculated ones (V).
            string prefix = (HasStaticValue) ? "S: " : "V: ";
            writer.WriteLine(prefix + Value.ToReadableString());
        }
    }
}
