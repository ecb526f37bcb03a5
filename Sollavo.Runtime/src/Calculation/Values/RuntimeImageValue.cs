/*
 * Encodes an image as an app-defined value under the Image type id and decodes the same layout in
 * FromVariant. Tag 1 holds the image type's enum name and tag 2 holds the raw bytes.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public class RuntimeImageValue
        : RuntimeAppDefinedValueBase
    {
        public RuntimeImageType ImageType { get; set; }

        public byte[] Data { get; set; }

        protected override int GetAppValueId => RuntimeAppDefinedValue.Image;

        protected override IEnumerable<Variant> GetValues()
        {
            // FromVariant reads this enum name back with Enum.Parse, so renaming an enum member
            // breaks decoding of values encoded under the old name.
            yield return Create(1, ImageType.ToString());
            yield return Create(2, Data);
        }

        public static RuntimeImageValue FromVariant(Variant value)
        {
            // Unset and empty values give null. CreateFrom also gives null for app-defined values
            // of another type, and Enum.Parse throws ArgumentException on an unknown name.
            if (value.IsUnset || value.IsEmpty)
            {
                return null;
            }

            return CreateFrom(
                RuntimeAppDefinedValue.Image,
                value,
                rvl =>
                {
                    return new RuntimeImageValue
                    {
                        ImageType = (RuntimeImageType)System.Enum.Parse(typeof(RuntimeImageType), GetValue<string>(rvl[1]) ),
                        Data = GetValue<byte[]>(rvl[2])
                    };
                });
        }
    }
}
