namespace Sollavo.Core
{
    /// <summary>
    /// String clean-up used to build file and print job names.
    /// </summary>
    public static class StringCharacterExtensions
    {
        /// <summary>
        /// Keeps only the letters and digits of the string, so "Client Copy" gives "ClientCopy".
        /// </summary>
        public static string RemoveNonAlphaNumericCharactersAndWhiteSpaces(this string value)
        {
            var builder = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c))
                    builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
