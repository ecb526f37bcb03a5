using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A class useful for inheriting when implementing <see cref="ICurryingVisitor{TState}"/> and some of the reference types (e.g. <see cref="ReferenceType.MatrixCell"/>) are not
    /// substituted by the consuming layer.
    /// </summary>
    public abstract class CurryingVisitorUnresolvedReferenceBase<TState> : CurryingVisitorBase<TState>
    {
        /// <summary>
        /// Call upon accepting a matrix-range reference argument.
        /// </summary>
        protected abstract CurryState<TState> VisitMatrixRangeReference(IRuntimeFunctionContext context, TState state, IMatrixRangeReference matrixRangeReference);

        /// <summary>
        /// Call upon accepting a matrix-cell reference argument.
        /// </summary>
        protected abstract CurryState<TState> VisitMatrixCellReference(IRuntimeFunctionContext context, TState state, IMatrixCellReference matrixCellReference);

        /// <summary>
        /// Call upon accepting an indirect reference argument.
        /// </summary>
        protected abstract CurryState<TState> VisitIndirectReference(IRuntimeFunctionContext context, TState state, IHasIndirectReference hasIndirectReference);

        /// <summary>
        /// Call upon accepting a simple reference argument.
        /// </summary>
        protected abstract CurryState<TState> VisitSimpleReference(IRuntimeFunctionContext context, TState state, IReference value);

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
        {
            // The `as` casts below give null if the value does not implement the interface that
            // matches its ReferenceType. Handlers must allow for a null argument.
            switch (value.ReferenceType)
            {
                case ReferenceType.Simple:
                    return VisitSimpleReference(context, state, value);
                case ReferenceType.Indirect:
                    return VisitIndirectReference(context, state, value as IHasIndirectReference);
                case ReferenceType.MatrixCell:
                    return VisitMatrixCellReference(context, state, value as IMatrixCellReference);
                case ReferenceType.MatrixRange:
                    return VisitMatrixRangeReference(context, state, value as IMatrixRangeReference);
                default:
                    // An unknown reference type drops the state that has been built up and returns
                    // default(TState). The next visitor then yields InvalidReference.
                    return CurryState.InvalidReference(default(TState));
            }
        }
    }
}
