#define PREVENT_NULL

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Values.Services;

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Defines a IEqualityComparer that compares variants with a proper implementation of Equals, GetHashCode
    /// suitable for performing dictionary lookups with Variant as a key.
    /// </summary>
    public class VariantEqualityComparer : IEqualityComparer<Variant>
    {
        /// <summary>
        /// Gets a default IEqualityComparer for Variants that implements IEqualityComparer.
        /// </summary>
        public static readonly IEqualityComparer<Variant> Default = new VariantEqualityComparer();

        /// <summary>
        /// Tests whether two variants are equal..
        /// </summary>
        /// <param name="x">First variant to test.</param>
        /// <param name="y">Second variant to test.</param>
        /// <returns><see langword="true"/> if the specified variants are equal; otherwise, <see langword="false"/>.</returns>
        public bool Equals(Variant x, Variant y)
        {
            // Two null references are equal; a null and a non-null variant are not.
            if ((x == null))
            {
                return (y == null);
            }

            if ((ReferenceEquals(x, y)))
            {
                return true;
            }

            return x.Equals(y);
        }

        /// <summary>
        /// Gets hash code for a variant value.
        /// </summary>
        /// <param name="obj">Variant object to get the hash code for.</param>
        /// <returns>The hash code for this object.</returns>
        public int GetHashCode(Variant obj)
        {
            // Null hashes to 0 instead of throwing.
            return (obj != null ? obj.GetHashCode() : 0);
        }
    }

    /// <summary>
    /// Abstract base class for a Variant data type.  A variant is an immutable value that can store any of a variety
    /// of data types in a consistent Value Oriented Programming (VOP) style.  This base class should store a value
    /// type by reference in the base class using the StructVariant derived class below.
    /// </summary>
    [DebuggerDisplay("{ToDebugString()}")]
    public abstract class Variant : IEquatable<Variant>, IComparable<Variant>
    {
        /// <summary>
        /// Gets a Variant value for False.
        /// </summary>
        public static readonly Variant False = VariantFactory.Create(false);

        /// <summary>
        /// Gets a Variant value for True.
        /// </summary>
        public static readonly Variant True = VariantFactory.Create(true);

        /// <summary>
        /// Gets a Variant value for the double 0.0.
        /// </summary>
        public static readonly Variant ZeroDouble = VariantFactory.Create(0.0);

        /// <summary>
        /// Gets a Variant value for the integer 0.
        /// </summary>
        public static readonly Variant ZeroInt32 = VariantFactory.Create(0);

        /// <summary>
        /// Gets a Variant value for an empty string.
        /// </summary>
        public static readonly Variant EmptyString = VariantFactory.Create(string.Empty);

        /// <summary>
        /// Gets a Variant value for an unknown value type.
        /// </summary>
        public static readonly Variant Unknown = VariantFactory.Create(VariantTypeCode.Unknown);

        /// <summary>
        /// Gets a Variant value for an empty value.
        /// </summary>
        public static readonly Variant Empty = VariantFactory.Create(VariantTypeCode.Empty);

        /// <summary>
        /// Gets a Variant value for a sticky empty value.
        /// </summary>
        public static readonly Variant StickyEmpty = VariantFactory.Create(VariantTypeCode.StickyEmpty);

        /// <summary>
        /// Gets a Variant value for an unset value.
        /// </summary>
        public static readonly Variant Unset = VariantFactory.Create(VariantTypeCode.Unset);


        /// <summary>
        /// Gets a Variant value for a FailedMacth value.
        /// </summary>
        public static readonly Variant FailedMatch = VariantFactory.Create(VariantTypeCode.FailedMatch);

        /// <summary>
        /// Gets the inner value of this variant, boxed as an object.
        /// </summary>
        protected abstract object InnerValue { get; }

        /// <summary>
        /// Accept method for the Visitor Pattern.  See http://en.wikipedia.org/wiki/Visitor_pattern
        /// Derived instances of Variant declare an implementation of this method that passes themselves
        /// as a strongly typed argument to the corresponding VisitXxx method on the visitor type passed in.
        /// </summary>
        /// <typeparam name="TContext">Context type that the visitor receives.  This should derive from <see cref="IVisitor{TContext, TArgument, TResult}"/>.</typeparam>
        /// <typeparam name="TResult">Result type of the visitor operation.</typeparam>
        /// <param name="context">Context for the visitor operation.</param>
        /// <param name="visitor">Visitor to operate using this variant as input.</param>
        /// <returns>TResult value returned from the visitor.</returns>
        public abstract TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor);

        /// <summary>
        /// Accept method for the Visitor Pattern.  See http://en.wikipedia.org/wiki/Visitor_pattern
        /// Derived instances of Variant declare an implementation of this method that passes themselves
        /// as a strongly typed argument to the corresponding VisitXxx method on the visitor type passed in.
        /// </summary>
        /// <typeparam name="TContext">Context type that the visitor receives.</typeparam>
        /// <typeparam name="TState">Input state parameter that the visitor receives.</typeparam>
        /// <typeparam name="TResult">Result type of the visitor operation.</typeparam>
        /// <param name="context">Context for the visitor operation.</param>
        /// <param name="state">State for the visitor operation.</param>
        /// <param name="visitor">Visitor to operate using this variant as input.</param>
        /// <returns>TResult value returned from the visitor.</returns>
        public abstract TResult Accept<TContext, TState, TResult>
            (TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor);

        /// <summary>
        /// Gets the value type held by this variant.
        /// </summary>
        public abstract VariantTypeInfo ValueType { get; }

        /// <summary>
        /// Returns the debug string representation of the value.
        /// </summary>
        /// <returns>String representation of the value.</returns>
        public override string ToString()
        {
            // AsString throws InvalidCastException when the value has no string conversion, so
            // ToString can throw. The debugger display uses ToDebugString and does not depend on
            // this.
            return this.AsString;
        }

        /// <summary>
        /// [Conditional] drops every call to this method unless PREVENT_NULL is defined where the
        /// call is compiled. The #define at the top of this file keeps the checks. Without it, null
        /// goes straight on to the creation services.
        /// </summary>
        [Conditional("PREVENT_NULL")]
        private static void CheckNull(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Gets the actual value contained by the variant.  This can be used where an inner value is an interface
        /// that is not otherwise exposed (to pass to Do etc.)
        /// </summary>
        /// <typeparam name="T">Actual value type.</typeparam>
        /// <returns>The value boxed inside the variant.</returns>
        public T ActualValue<T>()
        {
            // This is an unboxing cast. For a value type, T must be the exact stored type: an
            // Int32 variant read as long throws InvalidCastException. A null inner value read as a
            // value type throws NullReferenceException.
            return (T)this.InnerValue;
        }

        #region IEquatable<Variant> and IComparable<Variant> Members
        /// <summary>
        /// Tests whether this instance of Variant is equal to another.
        /// </summary>
        /// <param name="obj">Variant to test to see if it is equal to this one.</param>
        /// <returns><see langword="true" /> if the specified <see cref="Object"/> is equal to this variant; 
        /// otherwise, <see langword="false" />.</returns>
        public override bool Equals(object obj)
        {
            // A non-Variant argument becomes null and compares unequal.
            Variant other = obj as Variant;
            return Equals(other);
        }

        /// <summary>
        /// Returns a hash code for this variant.
        /// </summary>
        /// <returns>A hash code for this variant.</returns>
        public override int GetHashCode()
        {
            // At this level the hash is the object's identity hash. VariantClassBase and
            // VariantStructBase override it to hash the inner value.
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares this to an other value returning 0 if equal, -1 if x less than y and 1 if x greater than y.  Values of a different type are
        /// compared as double values.  Currently, the rules for comparing numeric values are that strings are converted as numbers
        /// and then compared.  An exception is the comparison of strings for equality, where the strings are only considered equal if
        /// they have the exact same string value.  VariantExtensions has a set of methods such as IsNumericBetween that allow you to test
        /// even when strings contain numbers.
        /// 
        /// The comparison behavior of Variant should not be considered to be set in stone, and may change in some ways in future versions, such as support
        /// for comparisons that take culture into account, or changes in the rule to compare strings when testing for equality instead of comparing as
        /// numbers.
        /// </summary>
        /// <param name="other">Another value to compare to x.</param>
        /// <returns>The result of the comparison, 0 if x==y, -1 if x is less than y and 1 if x is greater than y.</returns>
        public int CompareTo(Variant other)
        {
            return ValueComparer.Default.Compare(this, other);
        }

        /// <summary>
        /// Tests whether this instance of Variant is equal to another.
        /// </summary>
        /// <param name="other">Variant to test to see if it is equal to this one.</param>
        /// <returns><see langword="true" /> if the specified <see cref="Object"/> is equal to this instance; 
        /// otherwise, <see langword="false" />.</returns>
        public bool Equals(Variant other)
        {
            // Null is never equal and the same instance always is. Everything else is decided by
            // the type services.
            return (other != null) && (
                                          (ReferenceEquals(this, other)) ||
                                          (VariantTypeServices.TypeServices.IsEqualTo(this, other)));
        }
        #endregion

        #region IVisitableValue<Variant> Members
        /// <summary>
        /// Accept a visitor.  This allows work defined by the visitor to be performed on this instance of Variant,
        /// where the results are defined by the visitor.  In VOP style, work is done by implementations of the IVisitor
        /// interface rather than manual type checking, e.g., switch statements that test the type of the argument value.
        /// For some deeper discussion of this topic, see: http://en.wikipedia.org/wiki/Visitor_pattern.
        /// </summary>
        /// <typeparam name="TContext">Context type for the visitation.</typeparam>
        /// <typeparam name="TResult">Return type from the visitation operation.</typeparam>
        /// <param name="context">Context for the visitor operation.</param>
        /// <param name="visitor">Visitor to perform the operation.</param>
        /// <returns>TResult value returned from the visitor.</returns>
        public TResult Accept<TContext, TResult>(TContext context, IVisitor<TContext, Variant, TResult> visitor)
        {
            // The visitor receives this instance typed as Variant. No per-type dispatch happens
            // here, unlike the abstract Accept overloads.
            return visitor.Visit(context, this);
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance of a value is marked as an unset value.
        /// </summary>
        public bool IsSet { get { return (!this.IsUnset); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a value is marked as an Unset value.
        /// </summary>
        public bool IsUnset { get { return (this.ValueType == VariantTypeInfo.Unset); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a value is marked as an Empty value.
        /// </summary>
        public bool IsEmpty { get { VariantTypeInfo typeInfo = this.ValueType; return ((typeInfo == VariantTypeInfo.Empty) || (typeInfo == VariantTypeInfo.StickyEmpty)); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a value is a sticky (persistent) Empty value, 
        /// e.g., one that will stay as Empty in an expression or `Put` context and block further calculations.
        /// Such values may persist through PSON packing operations compared to Empty, which does not.
        /// </summary>
        public bool IsStickyEmpty { get { return (this.ValueType == VariantTypeInfo.StickyEmpty); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a value is marked as a FailedMatch value.
        /// </summary>
        public bool IsFailedMatch { get { return (this.ValueType == VariantTypeInfo.FailedMatch); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a <see cref="System.Double"/> value.
        /// </summary>
        public bool IsDouble { get { return (this.ValueType == VariantTypeInfo.Double); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a <see cref="System.Int32"/> value.
        /// </summary>
        public bool IsInt32 { get { return (this.ValueType == VariantTypeInfo.Int32); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a eString value.
        /// </summary>
        public bool IsString { get { return (this.ValueType == VariantTypeInfo.String); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a <see cref="System.Boolean"/> value.
        /// </summary>
        public bool IsBool { get { return (this.ValueType == VariantTypeInfo.Boolean); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a <see cref="System.Guid"/> value.
        /// </summary>
        public bool IsGuid { get { return (this.ValueType == VariantTypeInfo.Guid); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a <see cref="System.DateTime"/> value.
        /// </summary>
        public bool IsDateTime { get { return (this.ValueType == VariantTypeInfo.DateTime); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a ValueList value.
        /// </summary>
        public bool IsValueList { get { return (this.ValueType == VariantTypeInfo.ValueList); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains an EnhancedValue value.
        /// </summary>
        public bool IsEnhancedValue { get { return (this.ValueType == VariantTypeInfo.EnhancedValue); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a Decimal value.
        /// </summary>
        public bool IsDecimal { get { return (this.ValueType == VariantTypeInfo.Decimal); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a ByteArray value.
        /// </summary>
        public bool IsByteArray { get { return (this.ValueType == VariantTypeInfo.ByteArray); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains an AppDefinedValue value.
        /// </summary>
        public bool IsAppDefinedValue { get { return (this.ValueType == VariantTypeInfo.AppDefined); } }

        /// <summary>
        /// Gets a value indicating whether this instance of a variant contains a Numeric value.
        /// </summary>
        public bool IsNumeric
        {
            get
            {
                // Only Decimal, Int32 and Double count. A String holding digits or a Boolean is
                // not numeric here, even when it converts to a number.
                switch (this.ValueType)
                {
                    case VariantTypeInfo.Decimal:
                    case VariantTypeInfo.Int32:
                    case VariantTypeInfo.Double:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Tests if a value is a FailedMatch value instance as efficiently as possible.
        /// </summary>
        /// <param name="value">Variant value to test.</param>
        /// <returns>True if the value is a not FailedMatch static value instance.</returns>
        public static bool IsNotFailedMatch(Variant value)
        {
            // This is a reference test, so only the shared FailedMatch instance is recognised.
            // Create(VariantTypeCode.FailedMatch) always returns that instance; IsFailedMatch
            // checks the type instead.
            return !ReferenceEquals(value, FailedMatch);
        }

        #region Static methods to create Variant values

        /// <summary>
        /// Creates a numeric Variant value .
        /// </summary>
        /// <param name="value">Value to create a variant for.</param>
        /// <returns>Variant from given value.</returns>
        public static Variant Create(double value)
        {
            // -0.0 also equals 0, so it maps to the shared ZeroDouble too. NaN never equals 0 and
            // goes to the type services.
            return (value == 0) ? ZeroDouble : VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates a numeric Variant value .
        /// </summary>
        /// <param name="value">Value to create a variant for.</param>
        /// <returns>Variant from given value.</returns>
        public static Variant Create(int value)
        {
            // Zero always yields the shared ZeroInt32 instance.
            return (value == 0) ? ZeroInt32 : VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates a boolean Variant value.
        /// </summary>
        /// <param name="value">Value to create a variant for.</param>
        /// <returns>Variant from given value.</returns>
        public static Variant Create(bool value)
        {
            // Only the two shared instances are ever returned, so boolean variants can be compared
            // by reference.
            return (value) ? True : False;
        }

        /// <summary>
        /// Creates a Guid Variant value.
        /// </summary>
        /// <param name="value">Value to create a variant for.</param>
        /// <returns>Variant from given value.</returns>
        public static Variant Create(Guid value)
        {
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates a DateTime Variant value.
        /// </summary>
        /// <param name="value">Value to create a variant for.</param>
        /// <returns>Variant from given value.</returns>
        public static Variant Create(DateTime value)
        {
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates another Variant value from given list of values.
        /// This will just return the input value if it's already a variant; if its one of our internal collection classes,
        /// then it will just return that; and if it's a regular value [list], it will return a normal Variant list.
        /// </summary>
        /// <param name="value">Value to associate with the new Variant instance.</param>
        /// <returns>Another Variant value from given list of values.</returns>
        public static Variant Create(IEnumerable<Variant> value)
        {
            // A null list throws ArgumentNullException while PREVENT_NULL is defined.
            CheckNull(value);
            return VariantTypeServices.TypeServices.CreateValueFromList(value);
        }

        /// <summary>
        /// Create a Variant from an array of bytes.  This will make a copy of the array, so it is safe to later modify the buffer.
        /// </summary>
        /// <param name="value">Bytes to create the variant drom.</param>
        /// <returns>Variant with the given value.</returns>
        public static Variant Create(byte[] value)
        {
            CheckNull(value);
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Create a Variant from a decimal value.
        /// </summary>
        /// <param name="value">Decimal to create the variant from.</param>
        /// <returns>Variant with the given value.</returns>
        public static Variant Create(decimal value)
        {
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Create an enhanced variant that wraps up a value and some addtional data, such as entitlement.
        /// </summary>
        /// <param name="value">Value that will be returned when the value is unwrapped.</param>
        /// <returns>Object that contains a value plus extra data.</returns>
        public static Variant Create(EnhancedValue value)
        {
            CheckNull(value);
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates an enhanced variant value with the given inner value.
        /// </summary>
        /// <param name="value">Inner value which this object enhances.</param>
        /// <param name="extraData">Extra data to add on to the value.</param>
        /// <returns>Enhanced value object.</returns>
        public static Variant CreateEnhancedValue(Variant value, Variant extraData)
        {
            // The enhanced value is built first, then goes through the same null check as
            // Create(EnhancedValue).
            return Create(
                EnhancedValue.Create(value, extraData));
        }

        /// <summary>
        /// Creates an AppDefined variant value from the given app-defined value.
        /// </summary>
        /// <param name="value">App-defined value to wrap.</param>
        /// <returns>AppDefined value object.</returns>
        public static Variant Create(AppDefinedValue value)
        {
            CheckNull(value);
            return VariantTypeServices.TypeServices.CreateValue(value);
        }

        /// <summary>
        /// Creates an AppDefined variant value with the given inner value.
        /// </summary>
        /// <param name="type">Type of app-defined value to create.</param>
        /// <param name="extraData">Inner data to add on to the value.</param>
        /// <returns>AppDefined value object.</returns>
        public static Variant CreateAppDefinedValue(int type, Variant extraData)
        {
            return Create(
                AppDefinedValue.Create(type, extraData));
        }

        /// <summary>
        /// Create another string value.  This method ensures that typed constants are used for the empty string case.
        /// </summary>
        /// <param name="value">String value to associate with the new Variant value.</param>
        /// <returns>Another variant value.</returns>
        public static Variant Create(string value)
        {
            CheckNull(value);
            // An empty string always yields the shared EmptyString. If the null check were
            // compiled out, null would map to EmptyString as well.
            return (!string.IsNullOrEmpty(value)) ? VariantTypeServices.TypeServices.CreateValue(value) : EmptyString;
        }

        /// <summary>
        /// Create another Variant based on the given type code.
        /// </summary>
        /// <param name="value">Value type of the instance to create.</param>
        /// <returns>Another variant value.</returns>
        public static Variant Create(VariantTypeCode value)
        {
            // The marker codes return the shared static instances, so reference tests such as
            // IsNotFailedMatch hold for values made here. The static fields themselves are built
            // through VariantFactory, because this switch would hand back those fields while they
            // are still null during type initialisation.
            switch (value)
            {
                case VariantTypeCode.Empty:
                    return Variant.Empty;

                case VariantTypeCode.StickyEmpty:
                    return Variant.StickyEmpty;

                case VariantTypeCode.FailedMatch:
                    return Variant.FailedMatch;

                case VariantTypeCode.Unset:
                    return Variant.Unset;

                case VariantTypeCode.Unknown:
                    return Variant.Unknown;

                default:
                    return VariantFactory.Create(value);
            }
        }

        /// <summary>
        /// Create another Variant based on the given type.
        /// </summary>
        /// <typeparam name="T">Type for the variant object.</typeparam>
        /// <param name="value">Actual value to associate with the Variant instance.</param>
        /// <returns>Another variant value.</returns>
        public static Variant Create<T>(T value)
        {
            // For a non-nullable value type the boxed value is never null. A Nullable<T> without a
            // value boxes to null and throws.
            CheckNull(value);
            // T is the compile-time type, so a value typed as object looks up the factory
            // registered for object, not for its runtime type.
            return VariantTypeFactory<T>.Default.Create(value);
        }

        /// <summary>
        /// Create a nullable variant from the specified values.
        /// </summary>
        /// <param name="value">Actual value to associate with the Variant instance, or null to represent an empty Variant value.</param>
        /// <returns>A variant representing this nullable value.</returns>
        public static Variant CreateNullable(int? value)
        {
            // A missing value becomes Empty, not Unset, and 0 becomes the shared ZeroInt32.
            return (value == null) ? Variant.Empty : Variant.Create(value.Value);
        }

        /// <summary>
        /// Create another Variant based on the given raw value, using legacy if statements.
        /// </summary>
        /// <param name="obj">Object to use to construct a Variant instance.</param>
        /// <returns>Another variant value.</returns>
        public static Variant CreateFromObject(object obj)
        {
            return VariantTypeServices.TypeServices.CreateFromObject(obj);
        }

        /// <summary>
        /// Converts a prefix encoded string value into an equivalent variant value.
        /// This includes converting the various value prefixes with their data types.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Converted value.</returns>
        public static Variant ParsePrefixString(string value)
        {
            PrefixStringToVariant converter = new PrefixStringToVariant();
            return converter.ConvertValue(UnusedType.UnusedValue, value);
        }

        #endregion

        #region Private conversion helpers for public conversion methods
        private bool TryConvert<TResult>(VariantConversionFunc<Variant, TResult> converter, out TResult result)
        {
            var error = false;
            // The converter signals failure by setting the ref flag, which starts false, rather
            // than by throwing. Whatever it returned is passed out even on failure.
            result = converter(this, ref error);
            return !error;
        }

        private TResult ConvertOrThrow<TResult>(VariantConversionFunc<Variant, TResult> converter)
        {
            TResult value;
            if (!TryConvert(converter, out value))
            {
                throw new InvalidCastException("Variant: {0}".FormatWith(this.ToDebugString()));
            }
            return value;
        }
        #endregion

        #region Conversion methods

        /// <summary>
        /// Tries to convert the current value to another by calling the given converter.
        /// </summary>
        /// <typeparam name="TResult">Result type to convert to.</typeparam>
        /// <param name="converter">Routine to use to do the conversion.</param>
        /// <returns>The result or failure message from the conversion.</returns>
        public Result<TResult> TryConvertTo<TResult>(VariantConversionFunc<Variant, TResult> converter)
        {
            TResult value;
            // Failures carry an empty message.
            return TryConvert(converter, out value) ? Result.Success(value) : Result.Failure<TResult>(string.Empty);
        }

        /// <summary>
        /// Converts the current value to another using the rules of error handling and an expected return value type.
        /// </summary>
        /// <typeparam name="TResult">Result type to convert to.</typeparam>
        /// <param name="converter">Function to do the conversion.</param>
        /// <param name="errorHandling">Error handling to use: throw exceptions or return a default value.</param>
        /// <returns>The value of the result, which could be defaulted on failure.</returns>
        public TResult TryConvertTo<TResult>(VariantConversionFunc<Variant, TResult> converter, VariantConversionErrors errorHandling)
        {
            var result = TryConvertTo(converter);

            if (result.IsSuccess)
            {
                return result.Value;
            }

            // Only ReturnDefault suppresses the exception; any other value throws.
            // default(TResult) is 0, false or null, so a defaulted result cannot be told apart
            // from a real zero or false.
            if (errorHandling == VariantConversionErrors.ReturnDefault)
            {
                return default(TResult);
            }

            throw new InvalidCastException(String.Format("Cannot convert value {0}", this.ToDebugString()));
        }

        /// <summary>
        /// Converts to a debug string representation of the variant value which can be printed in diagnostics and debug strings.
        /// </summary>
        /// <returns>Debug string version of the variant.</returns>
        public string ToDebugString()
        {
            return VariantTypeServices.TypeServices.ToDebugString(this);
        }
        #endregion

        #region Conversion properties
        /// <summary>
        /// Gets a value containing a <see cref="System.Object"/> reference.
        /// </summary>
        public object AsObject
        {
            // For struct-based variants InnerValue boxes on each access, so two reads return
            // different objects that are not reference-equal.
            get { return this.InnerValue; }
        }

        /// <summary>
        /// Gets a value containing a <see cref="System.String"/> value.
        /// </summary>
        public virtual string AsString
        {
            // Throws InvalidCastException when the type services report that the conversion
            // failed.
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToString); }
        }

        /// <summary>
        /// Converts to a prefixed string.
        /// </summary>
        public string AsPrefixedString
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToPrefixString); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="System.Double"/> value.
        /// </summary>
        public virtual double AsDouble
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToDouble); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="System.Int32"/> value.
        /// </summary>
        public virtual int AsInt32
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToInt32); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="System.Boolean"/> value.
        /// </summary>
        public virtual bool AsBool
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToBool); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="System.Guid"/> value.
        /// </summary>
        public virtual Guid AsGuid
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToGuid); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="DateTime"/> value.
        /// </summary>
        public virtual DateTime AsDateTime
        {
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToDateTime); }
        }

        /// <summary>
        /// Gets a value containing a <see cref="DateTime"/> value.
        /// </summary>
        public virtual DateTime? AsNullableDateTime
        {
            get
            {
                DateTime result;
                // A failed conversion gives null here, where AsDateTime would throw.
                return TryConvert(VariantTypeServices.TypeServices.ConvertToDateTime, out result) ? result : default(DateTime?);
            }
        }

        /// <summary>
        /// Gets a value containing a <see cref="Decimal"/> value.
        /// </summary>
        public virtual decimal AsDecimal 
        { 
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToDecimal); } 
        }

        /// <summary>
        /// Gets a value containing a <see cref="Byte"/> array.
        /// </summary>
        public virtual byte[] AsByteArray 
        { 
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToByteArray); } 
        }

        /// <summary>
        /// Gets a value containing a <see cref="Variant"/> array.
        /// </summary>
        public virtual IEnumerable<Variant> AsValueList 
        { 
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToValueList); } 
        }

        /// <summary>
        /// Gts the value as an application defined value.
        /// </summary>
        public virtual AppDefinedValue AsAppDefinedValue 
        { 
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToAppDefinedValue); } 
        }

        /// <summary>
        /// Gets a value containing a <see cref="EnhancedValue"/>.
        /// </summary>
        public virtual EnhancedValue AsEnhancedValue 
        { 
            get { return ConvertOrThrow(VariantTypeServices.TypeServices.ConvertToEnhancedValue); } 
        }
        #endregion

        #region Conversion Properties that Return Success or Failure results
        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.String"/> value.
        /// </summary>
        public virtual Result<string> TryAsString 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToString); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.Double"/> value.
        /// </summary>
        public virtual Result<double> TryAsDouble 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToDouble); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.Int32"/> value.
        /// </summary>
        public virtual Result<int> TryAsInt32 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToInt32); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.Boolean"/> value.
        /// </summary>
        public virtual Result<bool> TryAsBool 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToBool); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.Guid"/> value.
        /// </summary>
        public virtual Result<Guid> TryAsGuid 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToGuid); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="System.DateTime"/> value.
        /// </summary>
        public virtual Result<DateTime> TryAsDateTime 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToDateTime); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="Byte"/> array value.
        /// </summary>
        public virtual Result<byte[]> TryAsByteArray 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToByteArray); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="Decimal"/> value.
        /// </summary>
        public virtual Result<decimal> TryAsDecimal 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToDecimal); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="Variant"/> array value.
        /// </summary>
        public virtual Result<IEnumerable<Variant>> TryAsValueList 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToValueList); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="EnhancedValue"/> value.
        /// </summary>
        public virtual Result<EnhancedValue> TryAsEnhancedValue 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToEnhancedValue); } 
        }

        /// <summary>
        /// Gets a value indicating the result of a try to convert to a <see cref="AppDefinedValue"/> value.
        /// </summary>
        public virtual Result<AppDefinedValue> TryAsAppDefinedValue 
        { 
            get { return TryConvertTo(VariantTypeServices.TypeServices.ConvertToAppDefinedValue); } 
        }
        #endregion

        #region Implicit Conversion Operators
        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(double value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(int value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(string value)
        {
            // A null string throws ArgumentNullException, so Variant v = (string)null; fails at
            // the assignment. Null arrays and other reference arguments behave the same in the
            // operators below.
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(bool value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(Guid value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(byte[] value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(decimal value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(DateTime value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(EnhancedValue value)
        {
            return Create(value);
        }

        /// <summary>
        /// Implicit operator for converting a value into a variant.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>The converted value.</returns>
        public static implicit operator Variant(AppDefinedValue value)
        {
            return Create(value);
        }
        #endregion

        /// <summary>
        /// Abstract default constructor, intentionally not public.
        /// </summary>
        protected Variant() { }

        #region Static members for variant factory registry

        /// <summary>
        /// Creates Variant values of the given type using the factory registered in <see cref="VariantFactoryRegistry"/>.
        /// </summary>
        /// <typeparam name="T">Type for the variant object.</typeparam>
        private sealed class VariantTypeFactory<T>
        {
            /// <summary>
            /// Abstract Variant factory for the given type. Intentionally not exposed, accessible only via the Default field.
            /// </summary>
            private readonly Func<object, Variant> _factory;

            /// <summary>
            /// This runs inside the static initialiser of InstanceFactory&lt;T1&gt;. The exception
            /// therefore surfaces as TypeInitializationException, and every later Create&lt;T&gt;
            /// for that T fails the same way, even if a factory is registered afterwards.
            /// </summary>
            private VariantTypeFactory()
            {
                this._factory = VariantFactoryRegistry.GetFactory<T>();

                if (this._factory == null)
                {
                    throw new Exception("Variant is closed on unknown type.");
                }
            }

            public static VariantTypeFactory<T> Default
            {
                // The factory is looked up once per T and cached. A registration made after that
                // for the same T is not seen by Create<T>.
                get { return InstanceFactory<T>.Instance; } // JIT ensures only one instance per type is created.
            }

            public Variant Create(T value)
            {
                // The value is boxed to object, and registered factories cast it back. A factory
                // registered under the wrong type throws InvalidCastException here.
                return this._factory(value);
            }

            private static class InstanceFactory<T1>
            {
                public static readonly VariantTypeFactory<T1> Instance = new VariantTypeFactory<T1>();
            }
        }
        #endregion
    }

    #region VariantFactory registry setup

    /// <summary>
    /// Provides a factory registry for Variant instance creation.
    /// </summary>
    /// <remarks>
    /// The factory methods are organized on the Variant class as a static set of methods and hence the only
    /// protected inheritable data is the InnerValue property.
    /// </remarks>
    public static class VariantFactoryRegistry
    {
        /// <summary>
        /// Static initializer.
        /// </summary>
        static VariantFactoryRegistry()
        {
            // Register types we know about
            RegisterRawValueFactory<int>(v => Variant.Create((int)v));
            // Each cast picks a specific Create overload at compile time rather than Create<T>, so
            // these factories never route back through the registry.
            RegisterRawValueFactory<bool>(v => Variant.Create((bool)v));
            RegisterRawValueFactory<double>(v => Variant.Create((double)v));
            RegisterRawValueFactory<decimal>(v => Variant.Create((decimal)v));
            RegisterRawValueFactory<DateTime>(v => Variant.Create((DateTime)v));
            RegisterRawValueFactory<string>(v => Variant.Create((string)v));
            RegisterRawValueFactory<byte[]>(v => Variant.Create((byte[])v));
            RegisterRawValueFactory<Guid>(v => Variant.Create((Guid)v));
            RegisterRawValueFactory<int>(v => Variant.Create((int)v));
            RegisterRawValueFactory<IEnumerable<Variant>>(v => Variant.Create((IEnumerable<Variant>)v));
            RegisterRawValueFactory<AppDefinedValue>(v => Variant.Create((AppDefinedValue)v));
            RegisterRawValueFactory<EnhancedValue>(v => Variant.Create((EnhancedValue)v));
        }

        /// <summary>
        /// Registers a known type in Variant factory type cache, supporters any subclasses of this type as well.
        /// <param name="type">Type to register a factory for.</param>
        /// <param name="factory">Factory to construct an instance of a type.</param>
        /// </summary>
        private static void RegisterRawValueFactory(Type type, Func<object, Variant> factory)
        {
            // Log and Factories are static field initialisers. They run before the static
            // constructor body that calls this, even though they are declared below it.
            Log.Info(string.Format("Registering Variant factory for type {0}", type.FullName));
            // A later registration for the same type replaces the earlier one.
            Factories[type] = factory;
        }

        /// <summary>
        /// Register a factory for constructing a new Variant based on a raw value input.
        /// </summary>
        /// <typeparam name="T">Type to register a factory for.</typeparam>
        /// <param name="factory">Factory to construct a variant from a value.</param>
        public static void RegisterRawValueFactory<T>(Func<object, Variant> factory)
        {
            // Register before the first Create<T> for that T, since VariantTypeFactory<T> caches
            // whatever it finds at first use.
            RegisterRawValueFactory(typeof(T), factory);
        }

        /// <summary>
        /// Gets a factory method registered for the given type, or null if none is registered.
        /// May be a generic IEnumerable factory, see implementation summary for test flow.
        /// </summary>
        /// <remarks>
        /// Test flow:
        /// - Dictionary lookup for the exact factory type.
        /// - If the type implements a generic IEnumerable, returns the Variant list factory if one is registered.
        /// </remarks>
        private static Func<object, Variant> GetFactory(Type type)
        {
            Func<object, Variant> factory;

            // Only the exact type matches. A class derived from a registered type, or int? when
            // int is registered, finds nothing here.
            if (Factories.TryGetValue(type, out factory))
            {
                return factory;
            }

            // Any type that implements IEnumerable<> falls back to the Variant list factory, which
            // casts its argument to IEnumerable<Variant>. A List<Variant> passes that cast; a
            // List<int> does not.
            if (type.ImplementsInterface(typeof(IEnumerable<>)))
            {
                // If no list factory is registered, factory stays null and the caller receives
                // null.
                Factories.TryGetValue(typeof(IEnumerable<Variant>), out factory);
            }

            return factory;
        }

        /// <summary>
        /// Gets a factory method registered for the given type, or null if none is registered.
        /// May be a generic IEnumerable factory, see implementation summary for test flow.
        /// </summary>
        /// <typeparam name="T">Type of a variant to get a factory for.</typeparam>
        /// <returns>A factory method.</returns>
        public static Func<object, Variant> GetFactory<T>()
        {
            return GetFactory(typeof(T));
        }

        /// <summary>
        /// A ConcurrentDictionary lets the public RegisterRawValueFactory and GetFactory run on
        /// different threads at the same time.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Func<object, Variant>> Factories =
            new ConcurrentDictionary<Type, Func<object, Variant>>();

        /// <summary>
        /// Logger for application health monitoring.
        /// </summary>
        private static readonly ILog Log = LogFactory.Create(LogTypes.Value);

    }
    #endregion

    /// <summary>
    /// Defines a 'reference' type variant value.  This variant holds a protected innerValue reference of the given type,
    /// so that derived classes can use the value directly via the protected innerValue, which avoids the double-indirection
    /// that occurs when a derived type refers to its own value as another Variant.  An example is StringValue, where we
    /// wrap a string with ToString() semantics as a Variant value, rather than directly adding the wrapper instance
    /// to the this.Values collection.
    /// </summary>
    /// <typeparam name="T">Type of the value.</typeparam>
    public abstract class VariantClassBase<T> : Variant where T : class
    {
        /// <summary>
        /// Protected field for access directly by derived types.
        /// </summary>
        protected readonly T ProtectedInnerValue;

        /// <summary>
        /// Constructs this instance using this instance as the inner value.
        /// </summary>
        protected VariantClassBase()
        {
            // The as cast gives the derived object itself when it is a T, and null otherwise.
            this.ProtectedInnerValue = this as T;
        }

        /// <summary>
        /// Constructs this instance using the given innerValue, so that the inner class can override methods as desired.
        /// </summary>
        /// <param name="innerValue">Wrapped value.</param>
        protected VariantClassBase(T innerValue)
        {
            // The reference is stored as given; null is not rejected here.
            this.ProtectedInnerValue = innerValue;
        }

        /// <summary>
        /// Gets the inner value of this variant, boxed as an object.
        /// </summary>
        protected override object InnerValue
        {
            get { return this.ProtectedInnerValue; }
        }

        /// <summary>
        /// Gets a hash code for this value.
        /// </summary>
        /// <returns>A hash code for this value.</returns>
        public override int GetHashCode()
        {
            // The hash follows the inner value, not the wrapper, and a null inner value hashes to
            // 0.
            return (this.ProtectedInnerValue == null) ? 0 : this.ProtectedInnerValue.GetHashCode();
        }
    }

    /// <summary>
    /// Abstract base class for Variant value types that hold a value of the given native type T by value, rather than
    /// wrapping a native type value inside a .NET reference type with an indirection overhead.  This derived class,
    /// which is optimized for value types holding a primitive type, stores the actual value of the given type rather than
    /// storing a reference type that wraps the value type.
    /// </summary>
    /// <typeparam name="T">Primitive type to store.</typeparam>
    public abstract class VariantStructBase<T> : Variant where T : struct
    {
        /// <summary>
        /// protected storage for the inner value, can be set by derived types and exposed via InnerValue.
        /// </summary>
        protected readonly T ProtectedInnerValue;

        /// <summary>
        /// Public base class constructor.
        /// </summary>
        /// <param name="innerValue">Boxed inner value.</param>
        protected VariantStructBase(T innerValue)
        {
            this.ProtectedInnerValue = innerValue;
        }

        /// <summary>
        /// Gets the inner value of this variant, boxed as an object.
        /// </summary>
        protected override object InnerValue
        {
            // Each access boxes the stored struct into a new object.
            get { return this.ProtectedInnerValue; }
        }

        /// <summary>
        /// Gets a hash code for a value.
        /// </summary>
        /// <returns>The hash code for the value.</returns>
        public override int GetHashCode()
        {
            // Equal stored values give equal hashes, whichever instance holds them.
            T value = this.ProtectedInnerValue;
            return value.GetHashCode();
        }
    }
}
