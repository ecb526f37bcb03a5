/*
 * Copies runtime values for the duplicating visitor. An error value is rebuilt as a new Variant
 * through RuntimeValueProxy. References, value arrays, cell data arrays, array references and
 * lambdas throw NotImplementedException, so duplicating any of them fails.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeDuplicatingVisitor : DuplicatingVisitor, IRuntimeValueVisitor<UnusedType, Variant>
    {
        public Variant Visit(UnusedType unusedContext, CalcValueError value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public Variant Visit(UnusedType unusedContext, IReference value)
        {
            throw new NotImplementedException();
        }

        public Variant Visit(UnusedType unusedContext, IValueArray value)
        {
            throw new NotImplementedException();
        }

        public Variant Visit(UnusedType unusedContext, ICellDataArray value)
        {
            throw new NotImplementedException();
        }

        public Variant Visit(UnusedType unusedContext, IValueArrayRef value)
        {
            throw new NotImplementedException();
        }

        public Variant Visit(UnusedType unusedContext, RuntimeLambda value)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// A single shared instance, typed as the runtime visitor interface. Because the field is
        /// public and not readonly, it can be reassigned.
        /// </summary>
        public static IRuntimeValueVisitor<UnusedType, Variant> Duplicator = new RuntimeDuplicatingVisitor();
    }
}
