// Working replacement for the parts of the paid Rebex library that RoyalSecurityInterface calls:
// password-based encryption built on the framework's PBKDF2, AES and HMAC.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Rebex.Security
{
    public enum FileEncryptionAlgorithm
    {
        /// <summary>AES with a 256-bit key in CBC mode.</summary>
        Aes256 = 1,
    }

    public enum KeyDerivationAlgorithm
    {
        /// <summary>PBKDF2 with HMAC-SHA256.</summary>
        Pbkdf2 = 1,
    }

    /// <summary>
    /// Encrypts a stream with a password. The output is salt, IV, cipher text, then an HMAC-SHA256
    /// of all three, so decrypting with a wrong password always fails on the HMAC.
    /// </summary>
    public sealed class FileEncryption
    {
        private const int SaltLength = 16;
        private const int IvLength = 16;
        private const int MacLength = 32;
        private const int Iterations = 10000;

        /// <summary>
        /// The fewest bytes an output can have: salt, IV, one cipher block and the HMAC.
        /// </summary>
        private const int MinimumLength = SaltLength + IvLength + 16 + MacLength;

        private string password;

        public FileEncryptionAlgorithm EncryptionAlgorithm { get; set; }

        public void SetPassword(string password, KeyDerivationAlgorithm algorithm)
        {
            if (algorithm != KeyDerivationAlgorithm.Pbkdf2)
            {
                throw new NotSupportedException("Key derivation not supported: " + algorithm);
            }
            this.password = password;
        }

        public void Encrypt(Stream input, Stream output)
        {
            byte[] salt = new byte[SaltLength];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(salt);
            }
            using (Aes aes = this.CreateAes(salt, out HMACSHA256 mac))
            using (mac)
            {
                aes.GenerateIV();
                byte[] plain = ReadAll(input);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] data = new byte[SaltLength + IvLength + cipher.Length];
                Buffer.BlockCopy(salt, 0, data, 0, SaltLength);
                Buffer.BlockCopy(aes.IV, 0, data, SaltLength, IvLength);
                Buffer.BlockCopy(cipher, 0, data, SaltLength + IvLength, cipher.Length);
                output.Write(data, 0, data.Length);
                output.Write(mac.ComputeHash(data), 0, MacLength);
            }
        }

        public void Decrypt(Stream input, Stream output)
        {
            byte[] data = ReadAll(input);
            if (data.Length < MinimumLength)
            {
                throw new CryptographicException("The encrypted data is too short.");
            }
            byte[] salt = new byte[SaltLength];
            Buffer.BlockCopy(data, 0, salt, 0, SaltLength);
            using (Aes aes = this.CreateAes(salt, out HMACSHA256 mac))
            using (mac)
            {
                int signedLength = data.Length - MacLength;
                byte[] expected = mac.ComputeHash(data, 0, signedLength);
                int difference = 0;
                for (int i = 0; i < MacLength; i++)
                {
                    difference |= expected[i] ^ data[signedLength + i];
                }
                if (difference != 0)
                {
                    throw new CryptographicException("Wrong password or damaged data.");
                }
                byte[] iv = new byte[IvLength];
                Buffer.BlockCopy(data, SaltLength, iv, 0, IvLength);
                aes.IV = iv;
                int start = SaltLength + IvLength;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(data, start, signedLength - start);
                output.Write(plain, 0, plain.Length);
            }
        }

        /// <summary>
        /// Derives the AES key and the HMAC key from the password and the salt.
        /// </summary>
        private Aes CreateAes(byte[] salt, out HMACSHA256 mac)
        {
            if (this.EncryptionAlgorithm != FileEncryptionAlgorithm.Aes256)
            {
                throw new NotSupportedException("Encryption algorithm not supported: " + this.EncryptionAlgorithm);
            }
            if (this.password == null)
            {
                throw new InvalidOperationException("No password set.");
            }
            byte[] keys;
            using (var derive = new Rfc2898DeriveBytes(this.password, salt, Iterations, HashAlgorithmName.SHA256))
            {
                keys = derive.GetBytes(64);
            }
            byte[] aesKey = new byte[32];
            byte[] macKey = new byte[32];
            Buffer.BlockCopy(keys, 0, aesKey, 0, 32);
            Buffer.BlockCopy(keys, 32, macKey, 0, 32);
            mac = new HMACSHA256(macKey);
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = aesKey;
            return aes;
        }

        private static byte[] ReadAll(Stream input)
        {
            using (var buffer = new MemoryStream())
            {
                input.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
