/*
 * Replaces one column of a matrix array with a column taken from another array during macro
 * evaluation, and returns true on success. Arguments are popped in order: the target array, then
 * either a target column selector followed by the source array or the source array directly, then
 * an optional column selector within the source. Both column numbers default to 1. Each row of the
 * chosen source column is resolved and written into the same row of the target column.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(499)]
    public class RuntimeFunctionMasetcol : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function MASETCOL");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// MASETCOL(theArray, colNbr, theNewColumn) or MASETCOL(theArray, theOldColumn, theNewColumn) - theArray is modified.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (!context.InMacroEvaluation)
            {
                return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
            }

            var theArray = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
            if (theArray == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            var secondArg = arguments.PopArg();
            // If the second argument is itself an array, it is the source and the target column
            // stays 1; otherwise it selects the target column, and a third argument holding the
            // source is required.
            var theNewColumn = ResolveArrayVisitor.Resolve(context, secondArg);
            var oldColNbr = 1;
            var newColNbr = 1;
            if (theNewColumn == null)
            {
                oldColNbr = ResolveColumnVisitor.Resolve(context, theArray, secondArg);
                if (oldColNbr == 0)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                if (!arguments.HasArgsRemaining)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            if (theNewColumn == null)
            {
                var thirdArg = arguments.PopArg();
                theNewColumn = ResolveArrayVisitor.Resolve(context, thirdArg);
                if (theNewColumn == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // The argument after the source array, if present, picks which source column to copy,
            // so MASETCOL(a, 2, b, 3) copies column 3 of b into column 2 of a.
            if (arguments.HasArgsRemaining)
            {
                var fourthArg = arguments.PopArg();
                newColNbr = ResolveColumnVisitor.Resolve(context, theNewColumn, fourthArg);
                if (newColNbr == 0)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // Any argument still left here is rejected, so MASETCOL(a, b, 2, x) fails because x
            // remains.
            if (arguments.HasArgsRemaining)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Source and target must have the same number of rows, because rows are copied one to
            // one by index starting at 1.
            if (theNewColumn.NumRows != theArray.NumRows)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if ((theNewColumn.NumCols < 1) || (theArray.NumCols < 1))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            context.RecordMacroEvent("MSETCOL: {0}", theArray.ContainerUniformId?.ToCanonicalString());
            for (var ix = 1; ix <= theNewColumn.NumRows; ++ix)
            {
                var newValue = ResolveValueVisitor.Resolve(context, theNewColumn.GetItem(ix, newColNbr), false);
                theArray.SetItem(ix, oldColNbr, newValue);
            }

            return Variant.True;
        }
    }
}
