/*
 * Holds a table as a list of rows, each a list of string cells.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Exports
{
    public class ExportData : List<List<string>> { }
}
