using System;
using System.Security.Cryptography;

namespace Sollavo.Infrastructure.Utilities
{
    /// <summary>
    /// Utility class to create random numbers.
    /// </summary>
    public static class RandomUtil
    {
        private static readonly RandomNumberGenerator Generator = RandomNumberGenerator.Create();

        /// <summary>
        /// Four random bytes cover the whole Int32 range, negative values included.
        /// </summary>
        private static int GetInt()
        {
            // Base data size can be changed to store any type of number
            byte[] data = new byte[4];

            // Cryptographically random number generated and stored in the data array
            Generator.GetBytes(data);
            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// For number between ranges given we division it by the difference between the minimal and maximal value.
        /// The reminder of this above division + the minimal value is the number generated.
        /// min: The minimal number that can be generated
        /// max: Max range of the random number
        /// value: The actual number
        /// </summary>
        /// <returns>The number obtained by adding the reminder of the value, taken as unsigned, divide by the sum
        /// of the difference of the max and the min parameters +1 to the minimum value</returns>
        internal static int MoveToRange(int min, int max, int value)
        {
            // Maps value into min..max inclusive and requires min <= max. Example: min 1, max 6,
            // value -13: taken as unsigned it is 4294967283, % 6 is 3, and adding min gives 4.
            return (int)((uint)value % (uint)(max - min + 1)) + min;
        }

        /// <summary>
        /// Returns a random number not superior to the max parameter
        /// </summary>
        /// <param name="max">Max range of the random value that will be created</param>
        /// <returns>Random number</returns>
        public static int Create(int max)
        {
            // The range is inclusive, so Create(10) can return 10 as well as 0.
            return Create(0, max);
        }

        /// <summary>
        /// Returns a random number between the number passed in parameters
        /// </summary>
        /// <param name="min">Minimal range of the random value that will be created</param>
        /// <param name="max">Max range of the random value that will be created</param>
        /// <returns>Random number</returns>
        public static int Create(int min, int max)
        {
            return MoveToRange(min, max, GetInt());
        }
    }
}
