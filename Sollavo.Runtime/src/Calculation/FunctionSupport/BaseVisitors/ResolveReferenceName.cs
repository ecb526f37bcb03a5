/*
 * Gives the name behind a reference value, or null when there is none. An error value yields null,
 * and references are handled by their reference type in the override below.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using System;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    internal class ResolveReferenceName : RuntimeValueVisitorBase<IRuntimeValueContext, string>
    {
        public static string Resolve(IRuntimeValueContext context, Variant value)
        {
            return value.Accept(context, Visitor);
        }

        /// <summary>
        /// Stateless, so one shared instance serves every call.
        /// </summary>
        public static IRuntimeValueVisitor<IRuntimeValueContext, string> Visitor = new ResolveReferenceName();

        public override string Visit(IRuntimeValueContext context, Values.CalcValueError value)
        {
            return null;
        }

        public override string Visit(IRuntimeValueContext context, IReference reference)
        {
            // Only simple and indirect references give a name. Cells and ranges give null, and any
            // other reference type throws.
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                case ReferenceType.Indirect:
                    // The name is the segment of the reference's uniform id, read as a string.
                    return reference.ReferenceUniformId.Segment.GetValue<string>();
                case ReferenceType.MatrixCell:
                case ReferenceType.MatrixRange:
                    // cannot produce a reference name for these
                    return null;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
