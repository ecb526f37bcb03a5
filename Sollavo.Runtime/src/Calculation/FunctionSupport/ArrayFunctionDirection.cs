/*
 * Gives the horizontal or vertical orientation for array functions.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public enum ArrayFunctionDirection
    {
        Horizontal,
        Vertical
    }
}
