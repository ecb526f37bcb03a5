/*
 * Context for a posted or fired macro; QueuUntilAfterNextRecalc is its only member.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public interface IMacroCallContext
    {
        bool QueuUntilAfterNextRecalc { get; }
    }
}
