/*
 * Copies a compiled formula into another calculation context by acting as its visitor.
 * Formula.Accept first reports the component count, then passes each component here in order, and
 * each one is added again through the base builder. Rebind rebuilds references against the stored
 * context, while constants, function calls and flow-control entries are carried over as they are.
 * Every visit returns null, so Formula.Walk skips none of the source's components and both
 * branches of every IF are copied.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Ast;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Formulas
{
    /// <summary>
    /// Builds a runtime formula for one calculation context: functions are looked up in the
    /// library once, and references are created by the context's reference creator. As a formula
    /// visitor it copies another formula into this context, re-creating each reference.
    /// </summary>
    public class CalcContextFormulaBuilder : BasicFormulaBuilder, IFormulaVisitor<UnusedType>
    {
        /// <summary>
        /// May be null; Rebind then returns every reference unchanged.
        /// </summary>
        private readonly IReferenceCreator _referenceCreator;
        /// <summary>
        /// Every rebuilt reference is created for this context, whatever context the source
        /// reference was made in.
        /// </summary>
        private readonly IUniformId _context;

        public CalcContextFormulaBuilder(IReferenceCreator referenceCreator, IUniformId context, IFunctionLibrary functionLibrary,
            Action<IFormula> onFormulaBuilt = null)
            : base(functionLibrary, onFormulaBuilt)
        {
            _referenceCreator = referenceCreator;
            _context = context;
        }

        /// <summary>
        /// forcePortable is accepted for the callers that pass it; references are always created
        /// by the context's reference creator.
        /// </summary>
        public CalcContextFormulaBuilder(IReferenceCreator referenceCreator, IUniformId context, IFunctionLibrary functionLibrary,
            bool forcePortable)
            : this(referenceCreator, context, functionLibrary)
        {
        }

        /// <summary>
        /// Re-creates a reference through the creator, keeping its target id and, for cells and
        /// ranges, the range and absolute flags; for example, a cell reference with an absolute row
        /// and a relative column is rebuilt with the same two flags against _context.
        /// </summary>
        private IReference Rebind(IReference reference)
        {
            if (_referenceCreator == null || reference == null)
            {
                return reference;
            }
            switch (reference.ReferenceType)
            {
                case ReferenceType.MatrixCell:
                    var cell = reference as IMatrixCellReference;
                    if (cell != null)
                    {
                        return _referenceCreator.CreateMatrixCellReference(_context, cell.ReferenceUniformId, cell.RowIsAbsolute, cell.ColumnIsAbsolute);
                    }
                    // A MatrixCell reference that does not implement IMatrixCellReference falls
                    // through and is kept as it is; the same holds for ranges below, and for any
                    // reference type the switch does not list.
                    break;
                case ReferenceType.MatrixRange:
                    var range = reference as IMatrixRangeReference;
                    if (range != null)
                    {
                        return _referenceCreator.CreateRangeReference(_context, range.ReferenceUniformId, range.Range,
                            range.Row1IsAbsolute, range.Column1IsAbsolute, range.Row2IsAbsolute, range.Column2IsAbsolute);
                    }
                    break;
                case ReferenceType.Indirect:
                    return _referenceCreator.CreateIndirectReference(_context, reference.ReferenceUniformId);
                case ReferenceType.Simple:
                    return _referenceCreator.CreateSimpleReference(_context, reference.ReferenceUniformId);
            }
            return reference;
        }

        void IFormulaVisitor<UnusedType>.VisitFormula(UnusedType context, int numComponents)
        {
            // Formula.Accept calls this once with the component count, before any component is
            // visited.
            Reserve(numComponents);
        }

        FlowControl IFormulaVisitor<UnusedType>.VisitValue(UnusedType context, Variant value)
        {
            AddConstant(value);
            return null;
        }

        FlowControl IFormulaVisitor<UnusedType>.VisitReference(UnusedType context, IReference reference)
        {
            base.AddReference(Rebind(reference), null);
            // Returning null lets Formula.Walk go straight on to the next component.
            return null;
        }

        FlowControl IFormulaVisitor<UnusedType>.VisitFunction(UnusedType context, int functionId, int numArguments)
        {
            AddFunction(functionId, numArguments);
            return null;
        }

        FlowControl IFormulaVisitor<UnusedType>.VisitFunction(UnusedType context, int functionId, IRuntimeFunction function, int numArguments)
        {
            // The function already resolved in the source is not passed on; only its id and
            // argument count are.
            AddFunction(functionId, numArguments);
            return null;
        }

        FlowControl IFormulaVisitor<UnusedType>.VisitFlowControl(UnusedType context, FlowControl flow)
        {
            // A new FlowControl is built so the copy does not share a mutable object with the
            // source formula.
            AddFlowControl(new FlowControl { Op = flow.Op, TrueSpan = flow.TrueSpan, FalseSpan = flow.FalseSpan });
            return null;
        }
    }
}
