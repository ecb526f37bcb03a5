/*
 * Base for converters whose result is a reference type. ConvertValue dispatches the Variant
 * through the context's Accept and treats a null answer as failure, setting gotError and returning
 * null. Every runtime-only overload here defaults to null, so a subclass opts in by overriding
 * only the kind it extracts.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public abstract partial class RuntimeValueConverterNullable<TResult> : CoreValueConverterNullable<TResult, IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, TResult>
        where TResult : class
    {
        /// <summary>
        /// Because null means failure, a subclass cannot report null as a successful value. Any
        /// non-null answer is returned as is.
        /// </summary>
        public override TResult ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res;
            gotError = true;
            return default(TResult);
        }

        public virtual TResult Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return default(TResult);
        }

        public virtual TResult Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return default(TResult);
        }

        public virtual TResult Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return default(TResult);
        }

        public virtual TResult Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return default(TResult);
        }

        public virtual TResult Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            return default(TResult);
        }
    }
}
