using System;
using System.IO;
using System.Security.Cryptography;
using Sollavo.Core.Storage;

namespace Sollavo.Core.Security
{
	/// <summary>
	/// Encrypts or decrypts a whole byte array with AES-256 (CBC, PKCS7) under a key derived from
	/// the key provider's pass phrase. Encrypted data is a random salt, a random IV and the cipher
	/// text, so the same bytes encrypt differently each time.
	/// </summary>
	public class CipherOperation : IOperation<byte[]>
	{
		private const int SaltSize = 16;
		private const int IvSize = 16;
		private const int KeySize = 256;
		private const int PasswordIterations = 10000;

		private static readonly KeyProvider DeriveKey = (passPhrase, keySize, iterations, salt) =>
			Rfc2898DeriveBytes.Pbkdf2(passPhrase, salt, iterations, HashAlgorithmName.SHA256, keySize / 8);

		private readonly ICipherKeyProvider _keyProvider;
		private readonly bool _encrypt;

		public CipherOperation(ICipherKeyProvider keyProvider, bool encrypt)
		{
			_keyProvider = keyProvider ?? throw new ArgumentNullException(nameof(keyProvider));
			_encrypt = encrypt;
		}

		public byte[] Execute(byte[] input)
		{
			if (input == null)
				return null;
			return _encrypt ? Encrypt(input) : Decrypt(input);
		}

		private byte[] Encrypt(byte[] plain)
		{
			var salt = RandomNumberGenerator.GetBytes(SaltSize);
			using (var aes = Aes.Create())
			{
				aes.Key = DeriveKey(_keyProvider.GetKey(), KeySize, PasswordIterations, salt);
				aes.GenerateIV();
				using (var output = new MemoryStream())
				{
					output.Write(salt, 0, salt.Length);
					output.Write(aes.IV, 0, aes.IV.Length);
					using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write, true))
						crypto.Write(plain, 0, plain.Length);
					return output.ToArray();
				}
			}
		}

		private byte[] Decrypt(byte[] data)
		{
			if (data.Length < SaltSize + IvSize)
				throw new CryptographicException("The data is too short to be encrypted data.");

			var salt = new byte[SaltSize];
			var iv = new byte[IvSize];
			Array.Copy(data, 0, salt, 0, SaltSize);
			Array.Copy(data, SaltSize, iv, 0, IvSize);

			using (var aes = Aes.Create())
			{
				aes.Key = DeriveKey(_keyProvider.GetKey(), KeySize, PasswordIterations, salt);
				aes.IV = iv;
				using (var decryptor = aes.CreateDecryptor())
					return decryptor.TransformFinalBlock(data, SaltSize + IvSize, data.Length - SaltSize - IvSize);
			}
		}
	}
}
