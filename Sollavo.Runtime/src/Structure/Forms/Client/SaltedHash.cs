using System;
using System.Security.Cryptography;

namespace Sollavo.Runtime.Structure.Forms.Client
{
    /// <summary>
    /// A password kept as a random salt and the PBKDF2 (SHA-256) hash of the password under that
    /// salt, both Base64 text, so the password itself is never stored.
    /// </summary>
    public class SaltedHash
    {
        private const int SaltSize = 16;
        private const int HashSize = 32;
        private const int Iterations = 10000;

        private SaltedHash(string salt, string hash)
        {
            Salt = salt;
            Hash = hash;
        }

        public string Salt { get; private set; }

        public string Hash { get; private set; }

        /// <summary>
        /// Hashes a password under a new random salt.
        /// </summary>
        public static SaltedHash Create(string password)
        {
            var salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(SaltSize));
            return new SaltedHash(salt, ComputeHash(salt, password));
        }

        /// <summary>
        /// A stored salt and hash, to verify passwords against.
        /// </summary>
        public static SaltedHash Create(string salt, string hash)
        {
            return new SaltedHash(salt, hash);
        }

        public bool Verify(string password)
        {
            var computed = Convert.FromBase64String(ComputeHash(Salt, password));
            var stored = Convert.FromBase64String(Hash ?? string.Empty);
            return CryptographicOperations.FixedTimeEquals(computed, stored);
        }

        private static string ComputeHash(string salt, string password)
        {
            var hash = Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, Convert.FromBase64String(salt ?? string.Empty), Iterations, HashAlgorithmName.SHA256, HashSize);
            return Convert.ToBase64String(hash);
        }
    }
}
