/*
 * Supplies the runtime's variant type services by installing one converter per target type plus
 * the runtime factory. Conversion and creation calls forward to those objects, while Accept hands
 * the visitor to the variant itself. Each conversion call passes this instance to the converter,
 * so a converter can call back into these services. The static Create helpers instead look up
 * whichever IRuntimeVariantTypeServices is registered and create through it.
 */
using System;
using System.Text;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public sealed class RuntimeVariantTypeServices : VariantTypeServicesBase<RuntimeVariantTypeServices>, IRuntimeVariantTypeServices
    {
        public RuntimeVariantTypeServices()
        {
            ActualValueGrabber = new ActualRuntimeValueVisitor();

            DoubleConverter = new RuntimeValueConverterDouble();
            BoolConverter = new RuntimeValueConverterBool();
            StringConverter = new RuntimeValueConverterString();
            GuidConverter = new RuntimeValueConverterGuid();
            DecimalConverter = new RuntimeValueConverterDecimal();
            Int32Converter = new RuntimeValueConverterInt32();
            DateTimeConverter = new RuntimeValueConverterDateTime();
            EnhancedValueConverter = new RuntimeValueConverterEnhancedValue();
            AppDefinedValueConverter = new RuntimeValueConverterAppDefinedValue();
            ValueListConverter = new RuntimeValueConverterValueList();
            CalcValueErrorConverter = new RuntimeValueConverterCalcValueError();
            ReferenceConverter = new RuntimeValueConverterReference();
            CellDataArrayConverter = new RuntimeValueConverterCellDataArray();
            ValueArrayConverter = new RuntimeValueConverterValueArray();
            ArrayRefConverter = new RuntimeValueConverterArrayRef();

            // The same factory instance is stored twice: in RTValueFactory for the runtime-only
            // overloads below and in the inherited Factory. Values made through either path
            // therefore come from one object.
            RTValueFactory = new RuntimeVariantFactory();
            Factory = RTValueFactory;
        }

        private IRuntimeVariantFactory RTValueFactory { get; set; }
        private IValueConverter<IRuntimeVariantTypeServices, Variant, CalcValueError> CalcValueErrorConverter { get; set; }
        private IValueConverter<IRuntimeVariantTypeServices, Variant, IReference> ReferenceConverter { get; set; }
        private IValueConverter<IRuntimeVariantTypeServices, Variant, IValueArrayRef> ArrayRefConverter { get; set; }
        private IValueConverter<IRuntimeVariantTypeServices, Variant, ICellDataArray> CellDataArrayConverter { get; set; }
        private IValueConverter<IRuntimeVariantTypeServices, Variant, IValueArray> ValueArrayConverter { get; set; }

        /// <summary>
        /// Failure is reported through gotError, which the converter sets; the value returned
        /// alongside a failure is whatever that converter yields.
        /// </summary>
        public CalcValueError ConvertToCalcValueError(Variant input, ref bool gotError)
        {
            return CalcValueErrorConverter.ConvertValue(this, input, ref gotError);
        }
        public ICellDataArray ConvertToCellDataArray(Variant input, ref bool gotError)
        {
            return CellDataArrayConverter.ConvertValue(this, input, ref gotError);
        }
        public IValueArray ConvertToValueArray(Variant input, ref bool gotError)
        {
            return ValueArrayConverter.ConvertValue(this, input, ref gotError);
        }
        public IReference ConvertToReference(Variant input, ref bool gotError)
        {
            return ReferenceConverter.ConvertValue(this, input, ref gotError);
        }
        /// <summary>
        /// A null variant throws InvalidOperationException here. Otherwise the variant's own Accept
        /// chooses which Visit overload runs.
        /// </summary>
        public TResult Accept<TContext, TState, TResult>(TContext context, TState state, Variant cvalue, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
        {
            if (cvalue == null) throw new InvalidOperationException();
            return cvalue.Accept(context, state, visitor);
        }

        public TResult Accept<TContext, TResult>(TContext context, Variant cvalue, IRuntimeValueVisitor<TContext, TResult> visitor)
        {
            if (cvalue == null) throw new InvalidOperationException();
            return cvalue.Accept(context, visitor);
        }

        public Variant CreateValue(IValueArray value)
        {
            return RTValueFactory.CreateValue(value);
        }

        public Variant CreateValue(ICellDataArray value)
        {
            return RTValueFactory.CreateValue(value);
        }

        /// <summary>
        /// An invalid position gives the factory's invalid-reference error value instead of a ref.
        /// </summary>
        public Variant CreateValue(ICellDataArray array, MatrixPos position)
        {
            return RTValueFactory.CreateValue(array, position);
        }

        public Variant CreateValue(CalcValueError value)
        {
            return RTValueFactory.CreateValue(value);
        }

        public Variant CreateValue(IReference reference)
        {
            return RTValueFactory.CreateValue(reference);
        }
        public Variant CreateValue(RuntimeLambda lambda)
        {
            return RTValueFactory.CreateValue(lambda);
        }
        /// <summary>
        /// Starts with the type name, then for errors and references adds ':' and a detail: the
        /// error's AsString, or the reference unparsed with null for the other two arguments. Any
        /// other type discards the builder and returns the base class's string instead.
        /// </summary>
        public override string ToDebugString(Variant value)
        {
            var result = new StringBuilder();
            var valueType = value.GetValueType();

            result.Append(valueType.Name);

            switch (valueType)
            {
                case VariantTypeInfo.Error:
                    result.Append(':');
                    result.Append(value.AsString);
                    break;
                case VariantTypeInfo.Reference:
                    result.Append(':');
                    // AsObject as IReference gives null when the object is not an IReference, and
                    // that null is passed straight to the unparser.
                    result.Append(ReferenceUnparser.UnparseReference(null, value.AsObject as IReference, null));
                    break;
                default:
                    return base.ToDebugString(value);
            }
            return result.ToString();
        }
        
        public IValueArrayRef ConvertToArrayRef(Variant input, ref bool gotError)
        {
            return ArrayRefConverter.ConvertValue(this, input, ref gotError);
        }

        /// <summary>
        /// Fetched on every call, so the static helpers use whichever services are registered at
        /// that moment, which need not be this instance.
        /// </summary>
        private static IRuntimeVariantTypeServices TypeServices => VariantTypeServices.GetTypeServices<IRuntimeVariantTypeServices>();
        public static Variant Create(CalcValueError value) { return TypeServices.CreateValue(value); }
        public static Variant Create(IReference value) { return TypeServices.CreateValue(value); }
        public static Variant Create(RuntimeLambda value) { return TypeServices.CreateValue(value); }
        public static Variant Create(IValueArray value) { return TypeServices.CreateValue(value); }
        public static Variant Create(ICellDataArray value) { return TypeServices.CreateValue(value); }
        /// <summary>
        /// Rebuilds the ref from its Array and ReferencedPosition instead of wrapping the given
        /// object. Through this services class, an invalid position therefore yields the
        /// invalid-reference error, and a valid one gives a new ref over Array's indirect
        /// reference.
        /// </summary>
        public static Variant Create(IValueArrayRef value) { return TypeServices.CreateValue(value.Array, value.ReferencedPosition); }
    }
}
