using System.Diagnostics;
using JetBrains.Annotations;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    /// <summary>
    /// Reports a difference between a baseline and comparison calculation 
    /// </summary>
    [DebuggerDisplay("{DiffType}")]
    public class Diff
    {
        /// <summary>
        /// Gets the objects id (the name of a form, sheet or generic)
        /// </summary>
        public Runtime.UniformIds.IUniformId Id { get; private set; }

        /// <summary>
        /// Gets or sets the baseline cell, containing value and expression
        /// </summary>
        public RegressionCell BaselineCell { get; private set; }

        /// <summary>
        /// Gets or sets the comparison cell, containing value and expression
        /// </summary>
        public RegressionCell ComparisonCell { get; private set; }

        /// <summary>
        /// Gets the type of difference
        /// </summary>
        public DiffType DiffType { get; private set; }

        /// <summary>
        /// Gets or sets the diff applies to (first, second or both result sets)
        /// </summary>
        public DiffAppliesTo AppliesTo { get; internal set; }

        /// <summary>
        /// Gets the diff description (non localizable language neutral description)
        /// </summary>
        public string Description { get; private set; }


        /// <summary>
        /// Creates a new diff object
        /// </summary>
        internal Diff(DiffType diffType, string description)
        {
            // AppliesTo defaults to Both; the prototype constructors copy it from the source diff.
            this.DiffType = diffType;
            Description = description;
            this.AppliesTo = DiffAppliesTo.Both;
        }


        /// <summary>
        /// Creates a new diff object
        /// </summary>
        public Diff(Runtime.UniformIds.IUniformId id, DiffType diffType, string description = "")
            : this(diffType, description)
        {
            Id = id;
            // A "{id}" placeholder in the description is replaced with the id text; with no id it
            // stays as written.
            if (id != null)
                Description = Description.Replace("{id}", id.ToString());
        }


        /// <summary>
        /// Creates a new diff object
        /// </summary>
        public Diff(RegressionCell baselineCell, RegressionCell comparisonCell, DiffType diffType, string description = "")
            : this(baselineCell.Id, diffType, description)
        {
            BaselineCell = baselineCell;
            ComparisonCell = comparisonCell;
        }


        /// <summary>
        /// Creates a new diff objects from a prototype
        /// </summary>
        internal Diff(Runtime.UniformIds.IUniformId id, [NotNull] Diff other)
            : this(id, other.DiffType, other.Description)
        {
            AppliesTo = other.AppliesTo;
        }


        /// <summary>
        /// Creates a new diff objects from a prototype
        /// </summary>
        internal Diff(RegressionCell baselineCell, RegressionCell comparisonCell, [NotNull] Diff other)
            : this(baselineCell, comparisonCell, other.DiffType, other.Description)
        {
            AppliesTo = other.AppliesTo;
        }
    }
}
