/*
 * Wraps one Variant so the calculation runtime can build, test, read, compare and serialize values
 * through a single type. Each typed constructor builds its variant through the shared proxy taken
 * from RuntimeValueProxy. The Variant-taking constructor stores its argument as given. Most
 * accessors read straight from the wrapped variant, while errors, references and tables go through
 * a proxy conversion that throws InvalidCastException on failure. Ordering uses an exact
 * comparison, while equality and hashing defer to the variant. Values can be written to and read
 * back from streams or files in a packed binary form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// The Variant setter is private and is assigned only in the constructors, so an instance never
    /// changes which variant it wraps after creation.
    /// </summary>
    public class RuntimeValue : IEquatable<RuntimeValue>, IComparable<RuntimeValue>
    {
        #region SubTypes

        /// <summary>
        /// Adapts ExactValueComparison to the two-argument comparer interface so one instance can
        /// be held in a static field and shared by every RuntimeValue.
        /// </summary>
        private class ExactRuntimeValueComparer : IComparer<Variant, Variant>
        {
            #region Implementation of IComparer

            public int Compare(Variant value1, Variant value2)
            {
                return ExactValueComparison.Compare(value1, value2);
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// CompareTo orders through this exact comparer rather than through any ordering the
        /// Variant type itself may offer.
        /// </summary>
        private static readonly IComparer<Variant, Variant> Comparer = new ExactRuntimeValueComparer();

        /// <summary>
        /// Cached once when the type is initialized. Each typed constructor and CreateFromObject
        /// build their variants through it.
        /// </summary>
        private static readonly IRuntimeVariantTypeServices Proxy = RuntimeValueProxy.Proxy;

        /// <summary>
        /// Stores the variant as it is, without passing it through the proxy.
        /// </summary>
        private RuntimeValue(Variant value)
        {
            Variant = value;
        }

        private RuntimeValue(double value)
        {
            Variant = Proxy.CreateValue(value);
        }
        private RuntimeValue(int value)
        {
            Variant = Proxy.CreateValue(value);
        }
        private RuntimeValue(string value)
        {
            Variant = Proxy.CreateValue(value);
        }
        private RuntimeValue(bool value)
        {
            Variant = Proxy.CreateValue(value);
        }
        private RuntimeValue(Guid value)
        {
            Variant = Proxy.CreateValue(value);
        }
        private RuntimeValue(DateTime value)
        {
            Variant = Proxy.CreateValue(value);
        }

        /// <summary>
        /// A null DateTime? does not reach the proxy. It maps to RuntimeValueProxy.Unset instead.
        /// </summary>
        private RuntimeValue(DateTime? value)
        {
            Variant = value.HasValue ? Proxy.CreateValue(value.Value) : RuntimeValueProxy.Unset;
        }

        private RuntimeValue(decimal value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(byte[] value)
        {
            Variant = Proxy.CreateValue(value);
        }

        /// <summary>
        /// Projects each element to its wrapped Variant before the proxy builds a list variant. A
        /// null element throws NullReferenceException when the projection reaches it.
        /// </summary>
        private RuntimeValue(IEnumerable<RuntimeValue> values)
        {
            Variant = Proxy.CreateValueFromList(values.Select(v => v.Variant));
        }

        private RuntimeValue(EnhancedValue value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(AppDefinedValue value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(CalcValueError value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(IReference value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(IValueArray value)
        {
            Variant = Proxy.CreateValue(value);
        }

        private RuntimeValue(ICellDataArray value)
        {
            Variant = Proxy.CreateValue(value);
        }

        public Variant AsVariant => Variant;
        
        public bool IsLambda => Variant.IsLambda();

        public bool IsTable => Variant.IsCellDataArray();

        public bool IsError => Variant.IsError();

        public bool IsReference => Variant.IsReference();

        /// <summary>
        /// ConvertOrThrow throws InvalidCastException when the proxy reports that the variant
        /// cannot be converted to an error.
        /// </summary>
        public CalcValueError AsError => ConvertOrThrow(Proxy.ConvertToCalcValueError);

        public IReference AsReference => ConvertOrThrow(Proxy.ConvertToReference);

        /// <summary>
        /// A value array gets ValueArrayTableAdapter. Anything else is attempted as a cell data
        /// array, so a value that is neither throws InvalidCastException from the second
        /// conversion.
        /// </summary>
        public ITable AsTable => Variant.IsValueArray() ?
            new ValueArrayTableAdapter(ConvertOrThrow(RuntimeValueProxy.ConvertToValueArray)) :
            new TableAdapter(ConvertOrThrow(RuntimeValueProxy.ConvertToCellDataArray));

        /// <summary>
        /// These plain accessors delegate to the variant, so what happens when the stored type
        /// differs is decided by Variant, not here.
        /// </summary>
        public double AsDouble => Variant.AsDouble;

        public string AsString => Variant.AsString;

        public int AsInt32 => Variant.AsInt32;

        public bool AsBool => Variant.AsBool;

        public Guid AsGuid => Variant.AsGuid;

        public DateTime AsDateTime => Variant.AsDateTime;

        public DateTime? AsNullableDateTime => Variant.AsNullableDateTime;

        public decimal AsDecimal => Variant.AsDecimal;

        public byte[] AsByteArray => Variant.AsByteArray;

        public IEnumerable<Variant> AsValueList => Variant.AsValueList;

        /// <summary>
        /// Lazy projection: each enumeration wraps every list element in a new RuntimeValue through
        /// FromVariant.
        /// </summary>
        public IEnumerable<RuntimeValue> AsVariantList => Variant.AsValueList.Select(FromVariant);

        public AppDefinedValue AsAppDefinedValue => Variant.AsAppDefinedValue;

        public EnhancedValue AsEnhancedValue => Variant.AsEnhancedValue;

        public VariantTypeInfo ValueTypeInfo => Variant.ValueType;

        /// <summary>
        /// IsSet and IsUnset are always exact opposites, both read from Variant.IsUnset.
        /// </summary>
        public bool IsSet => !Variant.IsUnset;
        public bool IsUnset => Variant.IsUnset;

        /// <summary>
        /// IsNotFailedMatch is always the negation of IsFailedMatch.
        /// </summary>
        public bool IsFailedMatch => Variant.IsFailedMatch;
        public bool IsNotFailedMatch => !Variant.IsFailedMatch;

        public bool IsEmpty => Variant.IsEmpty;
        public bool IsDouble => Variant.IsDouble;
        public bool IsInt32 => Variant.IsInt32;
        public bool IsString => Variant.IsString;
        public bool IsBool => Variant.IsBool;
        public bool IsNumeric => Variant.IsNumeric;
        public bool IsDateTime => Variant.IsDateTime;
        public bool IsGuid => Variant.IsGuid;
        public bool IsDecimal => Variant.IsDecimal;
        public bool IsValueList => Variant.IsValueList;
        public bool IsEnhancedValue => Variant.IsEnhancedValue;
        public bool IsAppDefinedValue => Variant.IsAppDefinedValue;
        public bool IsByteArray => Variant.IsByteArray;
        /// <summary>
        /// Backing value for every member of the class. It is set only by the constructors.
        /// </summary>
        public Variant Variant { get; private set; }

        /// <summary>
        /// Reports a failed conversion through the Result rather than by throwing.
        /// </summary>
        public Result<bool> TryConvertToBool => Variant.TryAsBool;

        #region Static readonly values

        /// <summary>
        /// Shared instances. Because Equals compares wrapped variants, a separately created wrapper
        /// of the same variant still compares equal to these.
        /// </summary>
        public static readonly RuntimeValue Unset = new RuntimeValue(Variant.Unset);
        public static readonly RuntimeValue Empty = new RuntimeValue(Variant.Empty);
        public static readonly RuntimeValue StickyEmpty = new RuntimeValue(Variant.StickyEmpty);
        public static readonly RuntimeValue FailedMatch = new RuntimeValue(Variant.FailedMatch);

        public static readonly RuntimeValue True = new RuntimeValue(Variant.True);
        public static readonly RuntimeValue False = new RuntimeValue(Variant.False);

        /// <summary>
        /// Error singletons wrapping the proxy's predefined error variants, so each kind of error
        /// can be returned without allocating.
        /// </summary>
        public static readonly RuntimeValue RuntimeErrorInvalidName = new RuntimeValue(RuntimeValueProxy.RuntimeErrorInvalidName);
        public static readonly RuntimeValue RuntimeErrorInvalidReference = new RuntimeValue(RuntimeValueProxy.RuntimeErrorInvalidReference);
        public static readonly RuntimeValue RuntimeErrorInvalidValue = new RuntimeValue(RuntimeValueProxy.RuntimeErrorInvalidValue);
        public static readonly RuntimeValue RuntimeErrorNull = new RuntimeValue(RuntimeValueProxy.RuntimeErrorNull);
        public static readonly RuntimeValue RuntimeErrorDivideByZero = new RuntimeValue(RuntimeValueProxy.RuntimeErrorDivideByZero);
        public static readonly RuntimeValue RuntimeErrorInvalidNumber = new RuntimeValue(RuntimeValueProxy.RuntimeErrorInvalidNumber);
        public static readonly RuntimeValue RuntimeErrorNotImplemented = new RuntimeValue(RuntimeValueProxy.RuntimeErrorNotImplemented);
        public static readonly RuntimeValue RuntimeErrorParseError = new RuntimeValue(RuntimeValueProxy.RuntimeErrorParseError);
        public static readonly RuntimeValue RuntimeErrorNotAvailable = new RuntimeValue(RuntimeValueProxy.RuntimeErrorNotAvailable);

        #endregion

        #region Implementation of IComparable<in RuntimeValue>

        /// <summary>
        /// Compares only the wrapped variants. A null other throws NullReferenceException when
        /// other.Variant is read.
        /// </summary>
        public int CompareTo(RuntimeValue other)
        {
            return Comparer.Compare(Variant, other.Variant);
        }
        
        #endregion

        #region Implementation of IEquatable<RuntimeValue>

        /// <summary>
        /// Two distinct wrappers are equal when their variants are equal. A null other throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(RuntimeValue other)
        {
            return Variant.Equals(other.Variant);
        }

        #endregion

        #region Conversions

        #region Factory methods

        /// <summary>
        /// Same effect as Create(Variant). AsVariantList uses it as a method group.
        /// </summary>
        public static RuntimeValue FromVariant(Variant value)
        {
            return new RuntimeValue(value);
        }

        #endregion

        #region Implicit conversion operators

        /// <summary>
        /// Each implicit operator forwards to the matching Create, so every conversion allocates a
        /// new wrapper, even for values such as true that have a static instance.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(Variant value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(double value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(int value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(string value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(bool value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(Guid value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(byte[] value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(decimal value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(DateTime value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(DateTime? value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(EnhancedValue value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(AppDefinedValue value)
        {
            return Create(value);
        }

        [DebuggerStepThrough]
        public static implicit operator RuntimeValue(CalcValueError value)
        {
            return Create(value);
        }

        /// <summary>
        /// A runtime value stands for the variant it wraps wherever a variant is expected.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator Variant(RuntimeValue value)
        {
            // The null-conditional makes a null RuntimeValue convert to a null Variant instead of
            // throwing.
            return value?.Variant;
        }
        #endregion

        #region Factory methods
        /// <summary>
        /// The overloads below each call the private constructor with the same argument type. Only
        /// the Variant overload skips the proxy.
        /// </summary>
        public static RuntimeValue Create(Variant value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(double value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(int value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(string value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(bool value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(Guid value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(DateTime value)
        {
            return new RuntimeValue(value);
        }

        /// <summary>
        /// A null argument yields a wrapper of RuntimeValueProxy.Unset, via the constructor.
        /// </summary>
        public static RuntimeValue Create(DateTime? value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(decimal value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(byte[] value)
        {
            return new RuntimeValue(value);
        }

        /// <summary>
        /// See the list constructor: element variants are projected and combined by the proxy.
        /// </summary>
        public static RuntimeValue Create(IEnumerable<RuntimeValue> list)
        {
            return new RuntimeValue(list);
        }
        
        /// <summary>
        /// Builds the variant from the object's runtime type through the proxy's CreateFromObject
        /// extension, for callers that only hold an object.
        /// </summary>
        public static RuntimeValue CreateFromObject(object value)
        {
            return new RuntimeValue(VariantFactoryExtensions.CreateFromObject(Proxy, value));
        }
        
        public static RuntimeValue Create(CalcValueError value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(IReference value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(EnhancedValue value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(AppDefinedValue value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(IValueArray value)
        {
            return new RuntimeValue(value);
        }

        public static RuntimeValue Create(ICellDataArray value)
        {
            return new RuntimeValue(value);
        }
        
        /// <summary>
        /// Wraps the inner value's variant together with the integer id. A null value throws
        /// NullReferenceException when value.Variant is read.
        /// </summary>
        public static RuntimeValue CreateAppDefinedValue(int id, RuntimeValue value)
        {
            return new RuntimeValue(AppDefinedValue.Create(id, value.Variant));
        }

        /// <summary>
        /// Pairs the main value's variant with the extra data's variant in one EnhancedValue. Both
        /// arguments must be non-null.
        /// </summary>
        public static RuntimeValue CreateEnhancedValue(RuntimeValue value, RuntimeValue extraData)
        {
            return new RuntimeValue(EnhancedValue.Create(value.Variant, extraData.Variant));
        }

        #endregion

        /// <summary>
        /// Extracts the underlying array object from the variant. The result on a non-array variant
        /// is decided by ActualValue.
        /// </summary>
        public IValueArray RawArrayValue()
        {
            return Variant.ActualValue<IValueArray>();
        }

        public ICellDataArray CellDataArray()
        {
            return Variant.ActualValue<ICellDataArray>();
        }

        /// <summary>
        /// Dispatches on the type info the generic helper gives for T, not on the type the wrapped
        /// value currently holds. For example, AsGeneric&lt;int&gt;() takes the Int32 branch, reads
        /// AsInt32 and unboxes the result to int. Empty, Unset, FailedMatch and Unknown throw
        /// InvalidOperationException. Error, reference, array and lambda kinds return the raw
        /// object via ActualValue. Any other type info falls through to
        /// ArgumentOutOfRangeException.
        /// </summary>
        public T AsGeneric<T>()
        {
            switch (Sollavo.Runtime.Calculation.Values.Services.RuntimeVariantTypeGenericHelper<Variant, T>.VariantTypeInfo)
            {
                case VariantTypeInfo.Empty:
                case VariantTypeInfo.Unset:
                case VariantTypeInfo.FailedMatch:
                case VariantTypeInfo.Unknown:
                    throw new InvalidOperationException();

                case VariantTypeInfo.Double:
                    // The cast through object is needed because C# does not allow a direct cast
                    // from double to an open type parameter. Boxing and then unboxing yields T
                    // when T is double.
                    return (T) (object) (AsDouble);

                case VariantTypeInfo.Int32:
                    return (T) (object) AsInt32;

                case VariantTypeInfo.String:
                    return (T) (object) AsString;

                case VariantTypeInfo.Boolean:
                    return (T) (object) AsBool;

                case VariantTypeInfo.Guid:
                    return (T) (object) AsGuid;

                case VariantTypeInfo.DateTime:
                    return (T) (object) AsDateTime;

                case VariantTypeInfo.ValueList:
                    return (T) (object) (AsValueList);

                case VariantTypeInfo.ByteArray:
                    return (T) (object) AsByteArray;

                case VariantTypeInfo.Decimal:
                    return (T) (object) AsDecimal;

                case VariantTypeInfo.Error:
                case VariantTypeInfo.Reference:
                case VariantTypeInfo.ValueArray:
                case VariantTypeInfo.CellDataArray:
                case VariantTypeInfo.Lambda:
                    // These kinds have no dedicated accessor, so the stored object is read
                    // directly as T.
                    return Variant.ActualValue<T>();
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Wraps the visitor in an adapter before handing it to Variant.Accept, so callers pass the
        /// runtime visitor interface rather than a variant visitor.
        /// </summary>
        public TResult Accept<TContext, TResult>(TContext context, IRuntimeVariantVisitor<TContext, TResult> visitor)
        {
            return Variant.Accept(context, new RuntimeVariantToRuntimeValueVisitorAdapter<TContext, TResult>(visitor));
        }

        /// <summary>
        /// Visits the wrapped variant with state, as Variant.Accept does.
        /// </summary>
        public TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor)
        {
            return Variant.Accept(context, state, visitor);
        }

        /// <summary>
        /// Encodes the variant with RuntimePackedWriterVisitor into a binary writer over the
        /// caller's stream. The stream is neither opened nor positioned here.
        /// </summary>
        public void WriteToStream(Stream stream)
        {
            using (var writer = new NoCloseBinaryWriter(stream))
            {
                var visitor = new RuntimePackedWriterVisitor(false, null);
                RuntimeValueProxy.Accept<BinaryWriter, int>(writer, Variant, visitor);
                // Pushes any buffered bytes into the stream before the writer is disposed.
                writer.Flush();
            }
        }

        /// <summary>
        /// FileMode.Create replaces an existing file or creates a new one. The file is closed when
        /// the write finishes or throws.
        /// </summary>
        public void SaveToFile(string filename)
        {
            using (var output = new FileStream(filename, FileMode.Create))
                WriteToStream(output);
        }

        /// <summary>
        /// Unpacks one packed value from the current stream position. The array creator builds any
        /// arrays met while unpacking.
        /// </summary>
        public static RuntimeValue ReadFromStream(Stream stream, IArrayCreator arrayCreator)
        {
            using (var reader = new NoCloseBinaryReader(stream))
                return FromVariant(reader.UnpackRuntimeValue(arrayCreator));
        }

        /// <summary>
        /// Uses ArrayCreator.Default for arrays met while reading.
        /// </summary>
        public static RuntimeValue LoadFromFile(string filename)
        {
            return LoadFromFile(filename, ArrayCreator.Default);
        }

        /// <summary>
        /// FileMode.Open requires the file to exist and throws FileNotFoundException otherwise. The
        /// file is closed after the single value is read.
        /// </summary>
        public static RuntimeValue LoadFromFile(string filename, IArrayCreator arrayCreator)
        {
            using (var input = new FileStream(filename, FileMode.Open))

                return ReadFromStream(input, arrayCreator);
        }

        /// <summary>
        /// Returns a new RuntimeValue and leaves this one untouched. The field name is converted to
        /// a variant with RuntimeValueProxy.Create before the visitor adds the field.
        /// </summary>
        public RuntimeValue WithEnhancedField(string fieldName, RuntimeValue fieldValue)
        {
            return FromVariant(AddEnhancedDataFieldVisitor.AddField(null, Variant, RuntimeValueProxy.Create(fieldName), fieldValue.Variant));
        }

        /// <summary>
        /// The converter reports failure through its ref flag rather than by throwing. On failure,
        /// result holds whatever the converter returned.
        /// </summary>
        private bool TryConvert<TResult>(VariantConversionFunc<Variant, TResult> converter, out TResult result)
        {
            var failed = false;
            result = converter(Variant, ref failed);
            return !failed;
        }

        /// <summary>
        /// Turns a failed conversion into an InvalidCastException with no message. AsError,
        /// AsReference and AsTable rely on this.
        /// </summary>
        private TResult ConvertOrThrow<TResult>(VariantConversionFunc<Variant,TResult> converter)
        {
            TResult result;
            if (!TryConvert(converter, out result))
                throw new InvalidCastException();

            return result;
        }

        /// <summary>
        /// A non-RuntimeValue argument, null included, is first turned into a variant through the
        /// proxy's CreateFromObject, so a plain double or string can be compared against the
        /// wrapped variant.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = (obj as RuntimeValue);
            return
                other == null
                    ? Variant.Equals(RuntimeValueProxy.Proxy.CreateFromObject(obj))
                    : Variant.Equals(other.Variant);
        }

        /// <summary>
        /// Uses the variant's hash, which keeps it consistent with Equals between two RuntimeValue
        /// instances.
        /// </summary>
        public override int GetHashCode()
        {
            return Variant.GetHashCode();
        }

        /// <summary>
        /// Both string forms come from the variant. ToDebugString is the variant's separate debug
        /// rendering.
        /// </summary>
        public override string ToString()
        {
            return Variant.ToString();
        }

        public string ToDebugString()
        {
            return Variant.ToDebugString();
        }

        #endregion Utility

        #region Runtime arrays as strongly typed array

        /// <summary>
        /// Builds a data array whose elements are the given runtime values, then wraps it through
        /// Create.
        /// </summary>
        public static RuntimeValue RuntimeValueArray(params RuntimeValue[] value)
        {
            return Create(DataArray.Create(value, true));
        }

        /// <summary>
        /// Each string is first wrapped with Create(string), then the sequence is built into a data
        /// array.
        /// </summary>
        public static RuntimeValue RuntimeValueArray(params string[] value)
        {
            return Create(DataArray.Create(value.Select(Create), true));
        }

        /// <summary>
        /// Returns a lazy sequence, so each enumeration creates new wrappers for the strings.
        /// </summary>
        public static IEnumerable<RuntimeValue> AsRuntimeValueList(params string[] values)
        {
            return values.Select(Create);
        }

        /// <summary>
        /// Same as the params string overload, for any enumerable of strings.
        /// </summary>
        public static RuntimeValue RuntimeValueArray(IEnumerable<string> value)
        {
            return Create(DataArray.Create(value.Select(Create), true));
        }

        #endregion
    }
}
