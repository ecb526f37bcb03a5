/*
 * Declares a public PDF class in the files namespace with only an empty constructor.
 */
using System.Data.SqlTypes;
using System.Drawing;
using SOLLAVO.Core.My;
using System.Data.SqlClient;
using System.Net.Http;
using Image = System.Drawing.Image;
using Rectangle = System.Drawing.Rectangle;

namespace SOLLAVO.Core.Files
{
    public class PDF
    {
        public PDF() {

        }
    }
}
