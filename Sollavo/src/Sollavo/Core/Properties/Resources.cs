namespace Sollavo.Core.Properties
{
    /// <summary>
    /// The assembly's message strings (no .resx was shipped; these are the strings the code looks
    /// up). Each is a format string for the arguments its caller passes.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// {0}: the length byte read from the buffer, {1}: the buffer's size.
        /// </summary>
        internal static string ReadStringBufferSizeMismatch
        {
            get { return "The string length {0} read from the buffer is larger than the buffer size {1}."; }
        }

        /// <summary>
        /// {0}: the token text.
        /// </summary>
        internal static string TokenReplacementRecursiveToken
        {
            get { return "The token '{0}' refers to itself and cannot be replaced."; }
        }
    }
}
