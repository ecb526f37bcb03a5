using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Applies a scalar function to a value, or to each item of an array value.
    /// </summary>
    public static class ArrayScalarUnaryOpExtensions
    {
        /// <summary>
        /// An array (value array, cell data array or array ref) gives an <see cref="ArrayScalarUnaryOp"/>
        /// of the same shape whose items are the operation applied to the source items; any other value
        /// is passed to the operation as it is. <paramref name="error"/> is set when an array value
        /// cannot be resolved to its items.
        /// </summary>
        public static Variant PerformArrayScalarUnaryOp(this Variant value, IRuntimeFunctionContext context, ref bool error,
            Func<IRuntimeFunctionContext, Variant, Variant> operation)
        {
            if (!value.IsValueArray() && !value.IsCellDataArray() && !value.IsArrayRef())
            {
                return operation(context, value);
            }

            var array = ResolveArrayVisitor.Resolve(context, value);
            if (array == null)
            {
                error = true;
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return RuntimeValueProxy.Proxy.CreateValue(new ArrayScalarUnaryOp(array, (pos, item) => operation(context, item)));
        }
    }
}
