// Working replacement for the keyed hash of the paid Rebex library that RoyalSecurityInterface
// calls: HMAC-SHA256 from the framework.
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
    public enum HashingAlgorithmId
    {
        SHA256 = 1,
    }

    public enum HashingAlgorithmKeyMode
    {
        /// <summary>The key is used as an HMAC key.</summary>
        HMAC = 1,
    }

    public sealed class HashingAlgorithm
    {
        private readonly HashingAlgorithmId id;
        private byte[] key;

        public HashingAlgorithm(HashingAlgorithmId id)
        {
            this.id = id;
        }

        public HashingAlgorithmKeyMode KeyMode { get; set; }

        public void SetKey(byte[] key)
        {
            this.key = key;
        }

        public byte[] ComputeHash(byte[] data)
        {
            if (this.id != HashingAlgorithmId.SHA256 || this.KeyMode != HashingAlgorithmKeyMode.HMAC)
            {
                throw new NotSupportedException("Hashing not supported: " + this.id + " " + this.KeyMode);
            }
            using (var hmac = new HMACSHA256(this.key))
            {
                return hmac.ComputeHash(data);
            }
        }
    }
}
