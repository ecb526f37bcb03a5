using System.Collections.Generic;

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Used to create a new variant
    /// </summary>
    public interface IVariantFactory
    {
        /// <summary>
        /// Returns a Variant from a double
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(double value);

        /// <summary>
        /// Returns a Variant from an Integer
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(int value);

        /// <summary>
        /// Returns a Variant from a Boolean
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(bool value);

        /// <summary>
        /// Returns a Variant from a String
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(string value);

        /// <summary>
        /// Returns a Variant from a Guid
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(System.Guid value);

        /// <summary>
        /// Returns a Variant from a DateTime
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(System.DateTime value);
        
        /// <summary>
        /// Returns a Variant from a Decimal
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(decimal value);

        /// <summary>
        /// Returns a Variant from a Byte Array
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(byte[] value);

        /// <summary>
        /// Returns a Variant from an EnhancedValue
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(EnhancedValue value);

        /// <summary>
        /// Returns a Variant from an AppDefinedValue
        /// </summary>
        /// <param name="value">The value to set</param>
        Variant CreateValue(AppDefinedValue value);

        /// <summary>
        /// Returns a Variant from a list of variant values
        /// </summary>
        /// <param name="values">The value to set</param>
        Variant CreateValueFromList(IEnumerable<Variant> values);
    }
}
