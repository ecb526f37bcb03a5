/*
 * Turns a runtime Variant into the value type TResult by passing it through the context's Accept,
 * which calls the Visit overload for the variant's kind. Each runtime-only kind here answers null
 * by default, and ConvertValue turns a null answer into gotError plus default(TResult). Subclasses
 * override only the kinds they accept.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values.Services;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public abstract class RuntimeValueConverter<TResult> : CoreValueConverter<TResult, IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices,TResult?>
        where TResult : struct
    {
        /// <summary>
        /// A null answer from the visitor means the kind could not be converted. gotError is only
        /// ever set to true here and never cleared, so one flag can collect failures from several
        /// calls.
        /// </summary>
        public override TResult ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(TResult);
        }

        public virtual TResult? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public virtual TResult? Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return null;
        }

        public virtual TResult? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public virtual TResult? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public virtual TResult? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            return null;
        }

        /// <summary>
        /// This overload is not virtual, so subclasses cannot make lambdas convert.
        /// </summary>
        public TResult? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
