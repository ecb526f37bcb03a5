/*
 * Whether several criteria are combined with And or with Or.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public enum CriteriaMode
    {
        And,

        Or,
    }
}
