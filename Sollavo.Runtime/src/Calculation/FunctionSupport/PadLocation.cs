/*
 * Where padding goes: nowhere, at the beginning or at the end.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public enum PadLocation
    {
        None,
        AtBeginning,
        AtEnd
    }
}
