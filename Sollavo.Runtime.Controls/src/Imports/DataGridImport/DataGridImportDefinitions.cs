/*
 * Declares an empty public class with no fields, properties or methods.
 */
namespace Sollavo.Runtime.Controls.Imports.DataGridImport
{
    public class DataGridImportDefinitions
    {

    }
}
