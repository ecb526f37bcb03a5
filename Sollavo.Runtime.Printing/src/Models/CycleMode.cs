/*
 * Cycle modes numbered 0 through 6, plus two aliases.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public enum CycleMode
    {
        Default,
        CollatePages,
        CollateCycleInstances,
        Small,
        Large,
        Outward,
        Inward,
        /// <summary>
        /// Off and Collate reuse values 2 and 1, so each compares equal to its original member.
        /// </summary>
        Off = CollateCycleInstances,
        Collate = CollatePages
    }
}
