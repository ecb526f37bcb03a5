/*
 * Runtime variant type codes from 32 to 38, with 36 left unassigned.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public enum RuntimeVariantTypeCode
    {
        Error = 32,
        Reference = 33,
        CellDataArray = 34,
        ArrayRef = 35,

        ValueArray = 37,
        Lambda = 38
    }
}
