/*
 * Declares Utils, an internal class with no members, in the files namespace.
 */
using SOLLAVO.Core.My;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;

namespace SOLLAVO.Core.Files
{
    class Utils
    {
    }
}
