namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
    internal static class BitRotations
    {
        /// <summary>
        /// Rotates the specific number of bits to the left
        /// </summary>
        public static uint RotateLeft(this uint value, int count)
        {
            // A count of 0 or 32 shifts by 32, which C# masks to 0, so the result is the value
            // itself and not a rotation.
            return (value << count) | (value >> (32 - count));
        }

        /// <summary>
        /// Rotates the specific number of bits to the right.
        /// </summary>
        public static uint RotateRight(this uint value, int count)
        {
            // Same rule as RotateLeft: a count of 0 or 32 returns the value unchanged.
            return (value >> count) | (value << (32 - count));
        }
    }
}
