/*
 * Appends composite-formatted text to a StringBuilder, then ends it with a newline.
 */
using System.Text;

namespace System.Text
{
    public static class StringBuilderExtensions
    {
        public static void AppendFormatLine(this StringBuilder builder, string format, params object[] args)
        {
            builder.AppendFormat(format, args);
            builder.AppendLine();
        }
    }
}
