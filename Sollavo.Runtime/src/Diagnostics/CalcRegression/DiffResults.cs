using System;
using System.Xml.Serialization;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Core.Values;
using Boolean = System.Boolean;
using Double = System.Double;
using Object = System.Object;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Matrix;
using Sollavo.Core;

namespace Sollavo.Runtime.Diagnostics.CalcRegression
{
    /// <summary>
    /// Describes which baseline structure the diff applies to.
    /// </summary>
    public enum DiffAppliesTo
    {
        /// <summary>
        /// The diff exists only in the baseline structure.
        /// </summary>
        Baseline,
        Comparison,
        Both
    }

    /// <summary>
    /// Type property on behind method being called when diff is analyzed.
    /// </summary>
    public enum DiffType
    {
        /// <summary>
        /// Unknown is the first member, so a default-initialized DiffType reads as Unknown.
        /// </summary>
        Unknown,
        AbsentForm,
        AbsentSheet,
        AbsentCell,
        CellStaticValueState,
        CellFormula,
        ArrayDimensions,
        ArraySubValue,
        Value
    }
}
