/*
 * Two-state flag telling whether something is owned or not.
 */
namespace Logos.Utility
{
    internal enum Ownership
    {
        None = 0,
        Owns = 1,
    }
}
