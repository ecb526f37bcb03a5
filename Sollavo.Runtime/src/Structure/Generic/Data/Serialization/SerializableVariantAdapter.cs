using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Core.Serialization;

namespace Sollavo.Runtime.Structure.Generic.Data.Serialization
{
    /// <summary>
    /// Converts a serializable object into a variant, e.g. byte array
    /// </summary>
    public class SerializableVariantAdapter<T> where T : new()
    {
        /// <summary>
        /// Serializes Value afresh on every read, so each access returns a new byte array
        /// reflecting the current state of Value.
        /// </summary>
        public Variant AsVariant => Wrap(Value);

        public T Value { get; private set; } 

        public SerializableVariantAdapter(T value)
        {
            Value = value;
        }

        /// <summary>
        /// With createIfInvalid false, a null or non-byte-array variant makes this constructor
        /// throw ArgumentException.
        /// </summary>
        public SerializableVariantAdapter(Variant variant, bool createIfInvalid = false)
        {
            Value = Unwrap(variant, createIfInvalid);
        }

        public SerializableVariantAdapter<T> Create(T value)
        {
            return new SerializableVariantAdapter<T>(value);
        }
        /// <summary>
        /// Unwrap(Convert) variant to value
        /// </summary>
        /// <param name="variant">Variant with encoded byte array to convert</param>
        /// <param name="createIfInvalid"> if true - construct a new instance if unwrap has failed</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static T Unwrap(Variant variant, bool createIfInvalid = false)
        {
            // if the data is unavailable, make a new instance
            if (variant == null || !variant.IsByteArray)
            {
                // Only a null or non-byte-array variant falls back to new T(); a byte array that
                // fails to deserialize still throws.
                if (createIfInvalid)
                {
                    return new T();;
                }
                else
                {
                    throw new ArgumentException("Variant must be a byte array");
                }
            }

            return ValueFromByteArray(variant.AsByteArray);
        }
        /// <summary>
        /// Wrap(Convert) object to variant
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <returns></returns>
        public static Variant Wrap(T value)
        {
            return Variant.Create(ValueToByteArray(value));
        }

        private static byte[] ValueToByteArray(T value)
        {
            byte[] ret;
            var formatter = new BinaryFormatter();
            using (MemoryStream outputStream = new MemoryStream())
            {
                formatter.Serialize(outputStream, value);
                ret = outputStream.ToArray();
            }
            return ret;
        }

        private static T ValueFromByteArray(byte[] arrBytes)
        {
            object obj;
            var memStream = new MemoryStream();

            // The binder is set before Deserialize so type resolution during reading goes through
            // CustomBinder<T>.
            var binForm = new BinaryFormatter {Binder = new CustomBinder<T>()};

            using (memStream)
            {
                memStream.Write(arrBytes, 0, arrBytes.Length);
                // Rewind after writing, otherwise Deserialize would start at the end of the stream
                // and find no data.
                memStream.Seek(0, SeekOrigin.Begin);
                // Throws InvalidCastException if the bytes hold an object of another type.
                obj = (T) binForm.Deserialize(memStream);
            }

            return (T)obj;
        }
    }

}
