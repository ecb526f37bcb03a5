/*
 * States of a view model: Fetching, Invalid and Active, numbered from 0 in that order.
 */
namespace Sollavo.Core.Model
{
    public enum ViewModelState
    {
        Fetching,
        Invalid,
        Active
    }
}
