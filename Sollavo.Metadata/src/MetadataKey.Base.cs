using Sollavo.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollavo.Metadata
{
    /// <summary>
    /// Defines a storable key for use in a MetadataCollection
    /// </summary>
    public abstract class MetadataKey
    {
        readonly Func<object?, object?> _cloneValue;

        readonly string _nameLower;
        readonly int _hashCode;

        public Func<IMetadata, object?>? GetValue { get; private set; }
        public Action<IMetadata, object?>? SetValue { get; private set; }

        /// <summary>
        /// The metadata key name. Names are unique within a MetadataCollection. Case is ignored for comparisons.
        /// </summary>
        public string Name { get; private set; }

        public object? DefaultValue { get; private set; }

        public bool IsPersistent { get; private set; }

        public Type DataType { get; private set; }

        public bool ShouldEncrypt { get; set; } = false;

        public TypeConverter? TypeConverter { get; internal set; }

        public object? CloneValue(object? initial) => _cloneValue(initial);

        // name must not conflict with MetadataCollection's names
        protected MetadataKey(string name, Type dataType, object? defaultValue, bool isPersistent = true, Func<object?, object?>? cloneValue = null)
        {
            // When no clone function is given, ICloneable data types copy through Clone. All
            // others return the same reference.
            if (cloneValue == null && typeof(ICloneable).IsAssignableFrom(dataType))
            {
                cloneValue = o => ((ICloneable?)o)?.Clone();
            }
            _cloneValue = cloneValue ?? (o => o);

            // Accepts a letter or underscore followed by letters, digits or underscores. "Title_2"
            // passes, while "2Title" and "my-key" throw. A slow match is bounded by
            // Constants.RegexTimeout.
            if (!IsNameValid(name))
                throw new ArgumentException("Invalid MetadataKey name: \"" + name + "\"", nameof(name));

            // Equals and GetHashCode both use this lowered name, so "Title" and "TITLE" are equal
            // and hash alike. ToLower uses the current culture.
            _nameLower = name.ToLower();
            _hashCode = _nameLower.GetHashCode();
            Name = name;
            DefaultValue = defaultValue;
            IsPersistent = isPersistent;
            DataType = dataType;
        }

        // name must not conflict with MetadataCollection's names
        protected MetadataKey(string name, Type dataType, Func<IMetadata, object?> getValue, Action<IMetadata, object?> setValue) : this(name, dataType, null, false, o => o)
        {
            GetValue = getValue;
            SetValue = setValue;
        }

        /// <summary>
        /// Compares Name (case-insensitive) but <b>not DataType, DefaultValue or IsPersistent</b>
        /// </summary>
        public override int GetHashCode()
        {
            return _hashCode;
        }

        /// <summary>
        /// Compares Name (case-insensitive) but <b>not DataType, DefaultValue or IsPersistent</b>
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            return obj is MetadataKey key && key._nameLower.Equals(_nameLower);
        }

        static bool IsNameValid(string input) => Regex.IsMatch(input, @"^[a-zA-Z_]+[0-9a-zA-Z_]*$", RegexOptions.None, Constants.RegexTimeout);

        #region Try Convert

        /// <summary>
        /// Attempts to convert value of <paramref name="input"/> to a <paramref name="outputType"/> compatible object using the 
        /// provided type converters and reflection. This implementation will use MetadataTypeConverter's specialized CanConvertFrom(), 
        /// ConvertFrom(), CanConvertTo() and ConvertTo() with IMetadata <paramref name="metadata"/> if the provided converter 
        /// is such a type. It will also fall back onto the regular TypeConverter implementation methods and then use reflection.
        /// 
        /// In other words, this method does a best-effort attempt at converting from one type to another without 
        /// throwing an exception. The caller should inspect the "success" return value and use "output" if "success" was 
        /// true. Otherwise, a parsing error occurred.
        /// </summary>
        /// <param name="input">The value to convert</param>
        /// <param name="inputType">The type of <paramref name="input"/></param>
        /// <param name="output">The result of successful conversion. Ignore this value if function returns false.</param>
        /// <param name="defaultConverter">The default TypeConverter from <paramref name="inputType"/> to <paramref name="outputType"/>. 
        /// If a MetadataTypeConverter is provided and <paramref name="metadata"/> is non-null, then the more specialized
        /// conversion methods will be used</param>
        /// <param name="metadata">The IMetadata to use for one of the ConvertFrom/ConvertTo methods</param>
        /// <param name="outputType">The Type that should be converted to/from explicitly if the types do not match "inputType".</param>
        /// <returns>true if the conversion succeeded, indicating that "output" contains the converted value.</returns>
        public static bool TryConvert(object? input, Type inputType, out object? output, Type outputType,
            TypeConverter? defaultConverter = null, IMetadata? metadata = null)
        {
            // Assignable types return the input itself with no converter and no copy. For example,
            // a string input with object output is returned unchanged.
            if (outputType.IsAssignableFrom(inputType))
            {
                output = input;
                return true;
            }

            try
            {
                // Dynamic metadata type converter has top-priority
                if (defaultConverter != null)
                {
                    // Without metadata, a MetadataTypeConverter falls to the plain TypeConverter
                    // branch below.
                    if (defaultConverter is MetadataTypeConverter dynamicConverter && metadata != null)
                    {
                        if (dynamicConverter.CanConvertFrom(inputType, metadata))
                        {
                            output = dynamicConverter.ConvertFrom(input, metadata);
                            return true;
                        }

                        // CanConvertTo takes no metadata here. Only ConvertTo receives it.
                        if (dynamicConverter.CanConvertTo(outputType))
                        {
                            output = dynamicConverter.ConvertTo(input, outputType, metadata);
                            return true;
                        }
                    }
                    else
                    {
                        if (defaultConverter.CanConvertFrom(inputType))
                        {
                            output = defaultConverter.ConvertFrom(input);
                            return true;
                        }

                        if (defaultConverter.CanConvertTo(outputType))
                        {
                            output = defaultConverter.ConvertTo(input, outputType);
                            return true;
                        }
                    }
                }

                // destination type first so settings can be passed through the string converter etc
                var destinationConverter = TypeDescriptor.GetConverter(outputType);
                if (destinationConverter.CanConvertFrom(inputType))
                {
                    output = destinationConverter.ConvertFrom(input!);
                    return true;
                }

                // Tried only after the destination converter declines the input type.
                var inputTypeConverter = TypeDescriptor.GetConverter(inputType);
                if (inputTypeConverter.CanConvertTo(outputType))
                {
                    output = inputTypeConverter.ConvertTo(input, outputType);
                    return true;
                }

                // Maps an integral value to the enum member with that value, for example 2 to the
                // member whose value is 2. Non-integral input throws and is caught below.
                if (outputType.IsSubclassOf(typeof(Enum)))
                {
                    output = Enum.ToObject(outputType, input!);
                    return true;
                }

                // Last resort. Any exception from this step or an earlier one, converters
                // included, ends in false with a null output.
                output = Convert.ChangeType(input, outputType);
                return true;
            }
            catch (Exception)
            {
                output = null;
                return false;
            }
        }

        /// <summary>
        /// Attempts to convert value of <paramref name="input"/> to a <typeparamref name="T"/> compatible object using the 
        /// provided type converters and reflection. This implementation will use MetadataTypeConverter's specialized CanConvertFrom(), 
        /// ConvertFrom(), CanConvertTo() and ConvertTo() with IMetadata <paramref name="metadata"/> if the provided converter 
        /// is such a type. It will also fall back onto the regular TypeConverter implementation methods and then use reflection.
        /// 
        /// In other words, this method does a best-effort attempt at converting from one type to another without 
        /// throwing an exception. The caller should inspect the "success" return value and use "output" if "success" was 
        /// true. Otherwise, a parsing error occurred.
        /// </summary>
        /// <typeparam name="T">The type to convert the result to such that value as returned in "output" is of type "T".</typeparam>
        /// <param name="input">The value to convert</param>
        /// <param name="inputType">The type of <paramref name="input"/></param>
        /// <param name="output">The result of successful conversion. Ignore this value if function returns false.</param>
        /// <param name="implicitConverter">The default TypeConverter from <paramref name="inputType"/> to <typeparamref name="T"/>. 
        /// If a MetadataTypeConverter is provided and <paramref name="metadata"/> is non-null, then the more specialized
        /// conversion methods will be used</param>
        /// <param name="metadata">The IMetadata to use for one of the ConvertFrom/ConvertTo methods</param>
        /// <returns>true if the conversion succeeded, indicating that "output" contains the converted value.</returns>
        public static bool TryConvert<T>(object? input, Type inputType, out T output,
            TypeConverter? implicitConverter = null, IMetadata? metadata = null)
        {
            var success = TryConvert(input, inputType, out object? maybeOut, typeof(T), implicitConverter, metadata);
            // On failure the output is default(T), for example 0 for int.
            output = success ? (T)maybeOut! : default!;
            return success;
        }

        #endregion Try Convert

        /// <summary>
        /// Gets the Name
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
