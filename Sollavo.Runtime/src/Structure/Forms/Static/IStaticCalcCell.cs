/*
 * Declares one cell of a static calc sheet, identified by its MatrixPos and navigable as a child
 * of its sheet. It carries a static value, an unparsed formula string with its AST, and a data
 * binding id.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.Formulas;
using Sollavo.Runtime.Presentation;
using System;
using Sollavo.Runtime.UniformIds;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Parser;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    /// <summary>
    /// Low level interface for a static calc cell object
    /// </summary>
    public interface IStaticCalcCell :
        IMetadataItemProvider,
        INavigableChild<IStaticCalcSheet, String, MatrixPos>,
        INavigable<MatrixPos>,
        INavigableByUniformId,
        IHasUniformId,
        IIdentifiable<MatrixPos>
    {
        IUniformId DataBindingName { get; set; }
        Variant StaticValue { get; set; }
        IAstNode FormulaAst { get; }
        string UnparsedFormula { get; set; }
        bool HasFormula { get; }

        /// <summary>
        /// Builds an IFormula with a supplied builder and with a converter that resolves
        /// AstReference values to IReference values.
        /// </summary>
        IFormula GetFormula(IFormulaBuilder builder, IConverter<AstReference, IReference>referenceLookup);
    }
}
