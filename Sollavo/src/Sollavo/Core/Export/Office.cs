/*
 * Wraps an HTML fragment in an HTML document that declares the Office and Excel XML namespaces,
 * places the fragment inside a 12px div, and writes the result as text to settings.File.
 */
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Common;

namespace SOLLAVO.Core.Export
{
    public class Office
    {
        public static void BuildExcel(string html, ExportSettings settings, ContextRequest contextRequest) {
            StringBuilder str = new StringBuilder();
            str.Append("<html xmlns:o='urn:schemas-microsoft-com:office:office' xmlns:w='urn:schemas-microsoft-com:office:excel' xmlns='http://www.w3.org/TR/REC-html40'><head><title>Time</title>");
            str.Append("<body lang=EN-US style='mso-element:header' id=h1><span style='mso--code:DATE'></span><div class=Section1>");
            str.Append("<DIV  style='font-size:12px;'>");
            str.Append(html);
            str.Append("</div></body></html>");

            // WriteAllText creates the file, or overwrites it if it already exists.
            File.WriteAllText(settings.File,str.ToString());
        }
    }
}
