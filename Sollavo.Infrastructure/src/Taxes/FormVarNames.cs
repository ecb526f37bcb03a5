/*
 * Holds form variable names as constants, here the form's tab name.
 */
namespace Sollavo.Infrastructure.Taxes
{
    public static class FormVarNames
    {
        public const string FormTabName = "TabName"; 
    }
}
