using System;
using System.Collections.Generic;
using System.Linq;
using FileHelpers;

namespace Sollavo.Core.Authorization.Converters
{
    /// <summary>
    /// Reads the component seeds of a product table row, separated by ';' (e.g. "278;279"); an
    /// empty field gives no seeds.
    /// </summary>
    public class ProductComponentSeedConverter : ConverterBase
    {
        private const char Separator = ';';

        public override object StringToField(string from)
        {
            if (string.IsNullOrWhiteSpace(from))
                return new List<string>();

            return from.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(seed => seed.Trim())
                .Where(seed => seed.Length > 0)
                .ToList();
        }

        public override string FieldToString(object from)
        {
            var seeds = from as IEnumerable<string>;
            return seeds == null ? string.Empty : string.Join(Separator.ToString(), seeds);
        }
    }
}
