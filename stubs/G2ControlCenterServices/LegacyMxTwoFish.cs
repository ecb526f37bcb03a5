// Stand-in for G2ControlCenterServices.Utility.TwoFishComplete.LegacyMxTwoFish (outside library,
// not served). The library encrypts with Twofish under a key chosen from its own built-in table;
// that table is not available, so Encrypt and Decrypt refuse instead of producing other bytes.
using System;

namespace G2ControlCenterServices.Utility.TwoFishComplete
{
    public class LegacyMxTwoFish
    {
        private int? _keyIndex;

        /// <summary>
        /// Chooses a key of the library's built-in key table by its number.
        /// </summary>
        public void UseKey(int keyIndex)
        {
            _keyIndex = keyIndex;
        }

        public void Encrypt(ref byte[] destination, int destinationLength, byte[] source, int sourceLength)
        {
            throw KeyNotAvailable();
        }

        public void Decrypt(ref byte[] destination, int destinationLength, byte[] source, int sourceLength)
        {
            throw KeyNotAvailable();
        }

        private NotSupportedException KeyNotAvailable()
        {
            return new NotSupportedException(_keyIndex.HasValue
                ? "Twofish key " + _keyIndex.Value + " of G2ControlCenterServices is not available in this build."
                : "No Twofish key was chosen.");
        }
    }
}
