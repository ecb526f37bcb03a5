/*
 * String constants naming direct navigation kinds: jump-to and cross-reference.
 */
namespace Sollavo.Infrastructure.Taxes
{
    public static class MaxDirectNavigationTypes
    {
        public const string JumpTo = "JumpTo";

        public const string CrossReference = "CrossReference";
    }
}
