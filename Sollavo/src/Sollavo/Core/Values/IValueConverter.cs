#region Using Directives

using System;

#endregion

namespace Sollavo.Core.Values
{
    /// <summary>
    /// VariantConversionErrors describes what should happen if we are processing our result object and we were hoping for one particular
    /// type (say, a double), but actually got something else (say, a string)
    /// </summary>
    public enum VariantConversionErrors
    {
        /// <summary>
        /// The conversion fails and skips this input argument
        /// </summary>
        Fail,

        /// <summary>
        /// The call returns a set-to-denote-error value in it'Type gotError' argument (a function concept)
        /// </summary>
        ReturnError,

        /// <summary>
        /// Same as <see cref="ReturnError"/>, but a default value is returned if the type conversion fails
        /// </summary>
        ReturnDefault,

        /// <summary>
        /// Skips any invalid value
        /// </summary>
        Skip,

        /// <summary>
        /// A null result stands for each value that does not convert.
        /// </summary>
        ReturnNull,

        // Other names the runtime's callers use for the same handlings.
        Throw = Fail,
        None = Fail,
        ConvertStrings = Fail,
        Reject = ReturnError,
        UseDefault = ReturnDefault,
    }

    /// <summary>
    /// Converts a value with a caller-supplied context. Errors are reported through gotError rather
    /// than thrown, so callers must check the flag after each call.
    /// </summary>
    public interface IValueConverter<in TContext, in TValue, out TResult>
    {
        /// <summary>
        /// Attempts to convert a given value into the new type
        /// </summary>
        /// <param name="context">An input to this function</param>
        /// <param name="value">The value we are testing</param>
        /// <param name="gotError">Receives whether or not an error was captured on conversion</param>
        /// <returns>The converted value</returns>
        TResult ConvertValue(TContext context, TValue value, ref bool gotError);
    }

    /// <summary>
    /// Converts a value into the result type
    /// </summary>
    /// <typeparam name="TValue">A specific value</typeparam>
    /// <param name="value">The value to convert</param>
    /// <param name="gotError">Receives whether or not an error was encoutered in conversion</param>
    /// <returns>The converted value</returns>
    public delegate TResult VariantConversionFunc<in TValue, out TResult>(TValue value, ref bool gotError);
}
