/*
 * Image formats a runtime image may have; BMP, with value 0, is the only one.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public enum RuntimeImageType
    {
        BMP = 0
    }
}
