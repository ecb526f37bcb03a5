/*
 * Declares PDFUtilities, a public class with only an empty constructor.
 */
using System.Buffers;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace SOLLAVO.Core.Export
{
    public class PDFUtilities
    {
        public PDFUtilities()
        {

        }
    }
}
