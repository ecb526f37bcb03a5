using System;
using System.Collections.Generic;
using Sollavo.Core;

namespace Sollavo.Core.Values
{
    /// <summary>
    /// Provides a set of services that can be used against Variant values
    /// </summary>
    public interface IVariantTypeServices : IVariantFactory
    {
        /// <summary>
        /// Returns a Double
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The double of the Variant or DefaultValue if an error occurs.</returns>
        double ConvertToDouble(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a Int32 from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The Int32 of the Variant or DefaultValue if an error occurs.</returns>
        int ConvertToInt32(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a Boolean from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The Boolean of the Variant or DefaultValue if an error occurs.</returns>
        bool ConvertToBool(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a String Value from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The string of the Variant or DefaultValue if an error occurs.</returns>
        string ConvertToString(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a Guid Value from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The Guid of the Variant or DefaultValue if an error occurs.</returns>
        Guid ConvertToGuid(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a Date Time Value from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The Date Time of the Variant or DefaultValue if an error occurs.</returns>
        DateTime ConvertToDateTime(Variant input, ref bool gotError);

        /// <summary>
        /// Returns a Value List from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The list of Variants</returns>
        IEnumerable<Variant> ConvertToValueList(Variant input, ref bool gotError);
        
        /// <summary>
        /// Returns a EnhancedValue from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The EnhancedValue of the Variant or DefaultValue if an error occurs.</returns>
        EnhancedValue ConvertToEnhancedValue(Variant input, ref bool gotError);

        /// <summary>
        /// Converts to an AppDefinedValue
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The AppDefinedValue of the Variant or DefaultValue if an error occurs.</returns>
        AppDefinedValue ConvertToAppDefinedValue(Variant input, ref bool gotError);
        
        /// <summary>
        /// Returns a byte array from the given Input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The byte array of the Variant or DefaultValue if an error occurs.</returns>
        byte[] ConvertToByteArray(Variant input, ref bool gotError);
        
        /// <summary>
        /// Returns a decimal from the given input
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="gotError">Receives whether or not an error occurred</param>
        /// <returns>The decimal of the Variant or DefaultValue if an error occurs.</returns>
        decimal ConvertToDecimal(Variant input, ref bool gotError);
        
        /// <summary>
        /// Turns a Variant into a string form and back. gotError reports a failure instead of
        /// throwing, as for the other conversions here.
        /// </summary>
        string ConvertToPrefixString(Variant input, ref bool gotError);
        /// <summary>
        /// The reverse of ConvertToPrefixString. gotError is set when the input cannot be read back
        /// as a Variant.
        /// </summary>
        Variant ConvertFromPrefixString(string input, ref bool gotError);

        /// <summary>
        /// Determines if two values have an equal value
        /// </summary>
        /// <param name="value1">The value to test</param>
        /// <param name="value2">The value to compare to</param>
        /// <returns>Returns true if value1 equals value2</returns>
        bool IsEqualTo(Variant value1, Variant value2);
        
        /// <summary>
        /// Produces a readable string representation of the underlying value
        /// </summary>
        string ToDebugString(Variant value);
    }
}
