/*
 * Encrypts and decrypts strings and byte arrays under a password, computes and checks salted
 * password hashes, and packs or unpacks metadata in a password-protected in-memory ZIP archive.
 * Each encrypt or decrypt method first builds the effective password with GetPassword, then
 * rejects an empty one through the private VerifyPassword, and then runs Rebex FileEncryption
 * between memory streams; strings are UTF-8 inside and Base64 outside. GetPasswordHash and
 * VerifyPassword(document, ...) share one format, salt text followed by hash text, so a stored
 * hash supplies its own salt. Algorithms, offsets, sizes and several strings come from DomainType
 * and StreamInvoker lookups, so encrypt and decrypt, or write and read, agree only if those
 * lookups resolve to matching values.
 */
namespace DallaRexLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    using global::DallaRex.SecurityInterface.Desktop;
    using Rebex.IO.Compression;
    using Rebex.Security;
    using Rebex.Security.Cryptography;
    using Rebex;

    /// <summary>
    /// Implements DallaRex's security interface
    /// </summary>
    public class RoyalSecurityInterface : RoyalSecurityInterfaceBase
    {
        /// <summary>
        /// Key text used by GetPassword as the whole password or as its prefix; it is read once per
        /// instance and not changed afterwards.
        /// </summary>
        private readonly string staticKey = StreamInvoker.IncreaseReference(78);

        /// <summary>
        /// Both container methods append this to the caller's password, so the writer and the
        /// reader derive the same archive password.
        /// </summary>
        private readonly string containerPasswordSuffix = StreamInvoker.IncreaseReference(
            179);

        /// <summary>
        /// The writer stores metadata under this entry name, and the reader recognises metadata
        /// only by an exact match with it.
        /// </summary>
        private readonly string metadataEntryName = StreamInvoker.IncreaseReference(
            280);

        /// <summary>
        /// Initializes a new instance of the <see cref="RoyalSecurityInterface" /> class.
        /// </summary>
        public RoyalSecurityInterface()
        {
        }

        /// <summary>
        /// The static flag wins and the second argument is then ignored; otherwise the caller text
        /// is appended to the static key. With the flag false, "" gives just the static key, the
        /// same as the flag true, while null gives an empty result that VerifyPassword rejects.
        /// </summary>
        private string GetPassword(bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            var result = string.Empty;

            if (useStaticKey)
            {
                result = this.staticKey;
            }
            else if (passwordOrEmptyForStaticKey != null)
            {
                result = this.staticKey + passwordOrEmptyForStaticKey;
            }

            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.Encrypt(string, bool, string)"/>
        public override string Encrypt(
            string decryptedValue,
            bool useStaticKey,
            string passwordOrEmptyForStaticKey)
        {
            // Null and empty input both return an empty string before the password is built, so a
            // missing password raises no exception here.
            if (string.IsNullOrEmpty(decryptedValue))
            {
                return string.Empty;
            }

            var password = this.GetPassword(
                useStaticKey,
                passwordOrEmptyForStaticKey);

            // Runs before any stream or cipher is created, so an empty effective password throws
            // ArgumentException without doing any work.
            VerifyPassword(password);

            var result = string.Empty;

            using (var input = new MemoryStream(Encoding.UTF8.GetBytes(decryptedValue)))
            {
                using (var output = new MemoryStream())
                {
                    var fileEncryption = new FileEncryption();

                    // Decrypt reads its algorithm and key derivation from its own lookups, so a
                    // round trip works only if they resolve to the same values as these.
                    fileEncryption.EncryptionAlgorithm = (FileEncryptionAlgorithm)DomainType.IncreaseReference(0);

                    fileEncryption.SetPassword(password, (KeyDerivationAlgorithm)DomainType.IncreaseReference(4));

                    fileEncryption.Encrypt(input, output);

                    var encryptedData = output.ToArray();

                    var encryptedSize = encryptedData.Length;

                    // Encodes from the offset given by the lookup, with the whole output length as
                    // the count; Convert requires the offset plus the count to stay within the
                    // array.
                    result = Convert.ToBase64String(encryptedData, DomainType.IncreaseReference(8), encryptedSize);
                }
            }

            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.Encrypt" />
        public override byte[] Encrypt(
            byte[] decryptedValue,
            bool useStaticKey,
            string passwordOrEmptyForStaticKey)
        {
            // Null is returned as null and an empty array as the same instance, unencrypted, and
            // the password is not checked.
            if (decryptedValue == null || decryptedValue.Length == 0)
            {
                return decryptedValue;
            }

            var password = this.GetPassword(
                useStaticKey,
                passwordOrEmptyForStaticKey);

            VerifyPassword(password);

            byte[] result = null;

            using (var input = new MemoryStream(decryptedValue))
            {
                using (var output = new MemoryStream())
                {
                    var fileEncryption = new FileEncryption();

                    fileEncryption.EncryptionAlgorithm = (FileEncryptionAlgorithm)DomainType.IncreaseReference(12);

                    fileEncryption.SetPassword(password, (KeyDerivationAlgorithm)DomainType.IncreaseReference(16));

                    fileEncryption.Encrypt(input, output);

                    result = output.ToArray();
                }
            }

            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.Decrypt" />
        public override string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return string.Empty;
            }

            var password = this.GetPassword(
                useStaticKey,
                passwordOrEmptyForStaticKey);

            VerifyPassword(password);

            // Decodes the Base64 and checks the minimum length before any decryption; malformed
            // Base64 raises FormatException from Convert.
            var encryptedBytes = GetEncryptedBytes(encryptedValue);

            var result = string.Empty;

            using (var input = new MemoryStream(encryptedBytes))
            {
                using (var output = new MemoryStream())
                {
                    var decryption = new FileEncryption();

                    decryption.EncryptionAlgorithm = (FileEncryptionAlgorithm)DomainType.IncreaseReference(20);

                    decryption.SetPassword(password, (KeyDerivationAlgorithm)DomainType.IncreaseReference(24));

                    decryption.Decrypt(input, output);

                    byte[] decryptedData = output.ToArray();

                    int decryptedSize = decryptedData.Length;

                    // Reverses the UTF-8 step of the string Encrypt; the start offset comes from a
                    // lookup and the count is the full decrypted length.
                    result = Encoding.UTF8.GetString(decryptedData, DomainType.IncreaseReference(28), decryptedSize);
                }
            }
            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.Decrypt" />
        public override byte[] Decrypt(
            byte[] encryptedValue,
            bool useStaticKey,
            string passwordOrEmptyForStaticKey)
        {
            // As with the byte Encrypt, null or empty input comes back as it was, and the password
            // is not checked.
            if (encryptedValue == null || encryptedValue.Length == 0)
            {
                return encryptedValue;
            }

            var password = this.GetPassword(
                useStaticKey,
                passwordOrEmptyForStaticKey);

            VerifyPassword(password);

            byte[] result = null;

            using (var input = new MemoryStream(encryptedValue))
            {
                using (var output = new MemoryStream())
                {
                    var fileEncryption = new FileEncryption();

                    fileEncryption.EncryptionAlgorithm = (FileEncryptionAlgorithm)DomainType.IncreaseReference(32);

                    fileEncryption.SetPassword(password, (KeyDerivationAlgorithm)DomainType.IncreaseReference(36));

                    fileEncryption.Decrypt(input, output);

                    result = output.ToArray();
                }
            }
            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.GetPasswordHash"/>
        public override string GetPasswordHash(
            string password,
            string hash = "")
        {
            // Null is hashed as empty text, so null and "" give the same hash for the same salt.
            if (password == null)
            {
                password = string.Empty;
            }

            var passwordByteArray = Encoding.UTF8.GetBytes(password);

            // The salt is passed as the key through SetKey below rather than joined to the
            // password bytes.
            var hashingAlgorithm = new HashingAlgorithm((HashingAlgorithmId)DomainType.IncreaseReference(40));

            hashingAlgorithm.KeyMode = (HashingAlgorithmKeyMode)DomainType.IncreaseReference(44);

            // The salt text is a fixed slice of the given hash; with no hash it is empty and a new
            // salt is made below.
            var salt = GetSaltFromHash(hash);

            byte[] saltByteArray = null;

            if (!string.IsNullOrEmpty(salt))
            {
                saltByteArray = CreateHashByteArray(salt);
            }

            // With no usable salt, a random one is made and turned into text:
            // BitConverter.ToString gives hex pairs joined by separators, and every occurrence of
            // the looked-up string is then removed.
            if (saltByteArray == null)
            {
                saltByteArray = CreateSalt(DomainType.IncreaseReference(48));

                salt = BitConverter.ToString(saltByteArray);
                salt = salt.Replace(StreamInvoker.IncreaseReference(1), string.Empty);
            }

            hashingAlgorithm.SetKey(saltByteArray);

            var computedHash = BitConverter.ToString(hashingAlgorithm.ComputeHash(passwordByteArray)).Replace(StreamInvoker.IncreaseReference(1), string.Empty);

            // When a stored hash was given, its salt slice is reused as it stands, so the right
            // password reproduces the stored string exactly.
            return salt + computedHash;
        }

        private static string GetSaltFromHash(string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return string.Empty;
            }
            // A non-empty hash shorter than the looked-up start plus length throws
            // ArgumentOutOfRangeException.
            return hash.Substring(DomainType.IncreaseReference(52), DomainType.IncreaseReference(56));
        }

        /// <summary>
        /// A new salt: that many bytes from the cryptographic random number generator.
        /// </summary>
        private static byte[] CreateSalt(int length)
        {
            byte[] salt = new byte[length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(salt);
            }
            return salt;
        }

        private static byte[] CreateHashByteArray(string hash)
        {
            // Keeps each index from the start whose remainder modulo the looked-up step matches,
            // then parses a fixed-width substring there in the looked-up base. Convert.ToByte
            // accepts only bases 2, 8, 10 and 16, and throws FormatException on invalid digits.
            return Enumerable.Range(DomainType.IncreaseReference(60), hash.Length)
                .Where(index => index % DomainType.IncreaseReference(128) == DomainType.IncreaseReference(132))
                .Select(index => Convert.ToByte(hash.Substring(index, DomainType.IncreaseReference(120)), DomainType.IncreaseReference(124)))
                .ToArray();
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.VerifyPassword" />
        public override bool VerifyPassword(DallaRex document, string password)
        {
            // A null or empty stored hash yields a fresh random salt and a non-empty result, so
            // the comparison fails and the method returns false.
            var storedPasswordHash = document.PasswordHash;
            var hashedPassword = this.GetPasswordHash(password, storedPasswordHash);

            return storedPasswordHash == hashedPassword;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.GetSecureContainerContent" />
        public override byte[] GetSecureContainerContent(
            SecureContainerConfiguration config)
        {
            byte[] result = null;

            using (var memoryStream = new MemoryStream())
            {
                // The archive writes into memoryStream; the looked-up close mode decides whether
                // disposing the archive also closes the stream.
                using (var zipFile = new ZipArchive(memoryStream, (ArchiveStreamCloseMode)DomainType.IncreaseReference(64)))
                {
                    // Metadata items are added only while this flag is false; both its first value
                    // and the value set after an add come from lookups.
                    bool metaDataAdded = DomainType.IncreaseReference(68) != 0;

                    zipFile.SaveMode = (ArchiveSaveMode)DomainType.IncreaseReference(72);
                    zipFile.CompressionLevel = DomainType.IncreaseReference(76);
                    zipFile.CompressionMethod = (CompressionMethod)DomainType.IncreaseReference(80);
                    zipFile.EncryptionAlgorithm = (EncryptionAlgorithm)DomainType.IncreaseReference(84);

                    // C# concatenation treats a null config.Password as empty, so the archive
                    // password is then just the suffix.
                    zipFile.Password = config.Password + containerPasswordSuffix;

                    // Only items of type MetaData are considered; all others are skipped.
                    foreach (var item in config.Items)
                    {
                        if (item.ItemType == SecureContainerItemTypes.MetaData && !metaDataAdded)
                        {
                            metaDataAdded = DomainType.IncreaseReference(88) != 0;

                            using (var fs = new MemoryStream(item.Data))
                            {
                                zipFile.AddFile(fs, this.metadataEntryName);
                            }
                        }
                    }

                    // Saving must happen inside the using block, before the bytes are read below.
                    zipFile.Save((ArchiveSaveAction)DomainType.IncreaseReference(92));
                }
                // Read after the archive is disposed; MemoryStream.ToArray still returns the data
                // even if the archive closed the stream.
                result = memoryStream.ToArray();
            }
            return result;
        }

        /// <inheritdoc cref="RoyalSecurityInterfaceBase.GetSecureContainerFromRawData"/>
        public override SecureContainerConfiguration GetSecureContainerFromRawData(
            byte[] content,
            string password)
        {
            // Items starts as an empty list, so an archive with no matching entry yields a
            // configuration with no items rather than null; Password is not set.
            var result = new SecureContainerConfiguration();

            result.Items = new List<SecureContainerItem>();

            // A null content throws ArgumentNullException from the MemoryStream constructor.
            using (var memoryStream = new MemoryStream(content))
            {
                using (var zipFile = new ZipArchive(memoryStream, (ArchiveStreamCloseMode)DomainType.IncreaseReference(96)))
                {
                    zipFile.Password = password + containerPasswordSuffix;

                    foreach (var item in zipFile.Items)
                    {
                        if (item.IsFile)
                        {
                            // Only file entries with exactly the metadata name become items, and
                            // their type comes from a lookup rather than from the archive.
                            if (item.Name == metadataEntryName)
                            {
                                var containerItem = new SecureContainerItem();

                                containerItem.ItemType = (SecureContainerItemTypes)DomainType.IncreaseReference(100);
                                containerItem.Data = item.GetContent();

                                result.Items.Add(containerItem);
                            }
                        }
                    }
                }
            }
            return result;
        }

        private byte[] GetEncryptedBytes(string encryptedValue)
        {
            var encryptedByteArray = Convert.FromBase64String(encryptedValue);

            // Data shorter than the looked-up minimum is rejected with an ArgumentException whose
            // message comes from a StreamInvoker lookup.
            if (encryptedByteArray.Length < DomainType.IncreaseReference(116))
            {
                throw new ArgumentException(StreamInvoker.IncreaseReference(4));
            }

            return encryptedByteArray;
        }

        private void VerifyPassword(string password)
        {
            // Null and empty are both rejected; every encrypt and decrypt overload calls this once
            // it has the effective password.
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException(StreamInvoker.IncreaseReference(43));
            }
        }
    }
}
