// Stand-in for the host document program's types that RoyalSecurityInterface uses: a plain
// version with only the members the library calls, so the library builds and runs without the host.
using System.Collections.Generic;

namespace DallaRexLibrary
{
    /// <summary>
    /// What the host calls on its security interface.
    /// </summary>
    public abstract class RoyalSecurityInterfaceBase
    {
        public abstract string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey);

        public abstract string GetPasswordHash(string password, string hash = "");

        public abstract bool VerifyPassword(DallaRex document, string password);

        public abstract byte[] GetSecureContainerContent(SecureContainerConfiguration config);

        public abstract SecureContainerConfiguration GetSecureContainerFromRawData(byte[] content, string password);
    }

    /// <summary>
    /// A document; it stores the hash of its password.
    /// </summary>
    public class DallaRex
    {
        public string PasswordHash { get; set; }
    }

    public class SecureContainerConfiguration
    {
        public string Password { get; set; }

        public List<SecureContainerItem> Items { get; set; }
    }

    public class SecureContainerItem
    {
        public SecureContainerItemTypes ItemType { get; set; }

        public byte[] Data { get; set; }
    }

    public enum SecureContainerItemTypes
    {
        MetaData = 1,
    }
}
