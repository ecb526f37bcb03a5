using System;
using FileHelpers;

namespace Sollavo.Core.Authorization.Converters
{
    /// <summary>
    /// Reads a yes/no column of the product table: "1", "Y", "Yes" and "True" (any case) are yes,
    /// anything else, including an empty field, is no. Written back as "1" or "0".
    /// </summary>
    public abstract class ProductFlagConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            if (from == null)
                return false;

            switch (from.Trim().ToUpperInvariant())
            {
                case "1":
                case "Y":
                case "YES":
                case "TRUE":
                    return true;
                default:
                    return false;
            }
        }

        public override string FieldToString(object from)
        {
            return from is bool flag && flag ? "1" : "0";
        }
    }
}
