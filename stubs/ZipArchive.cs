// Working replacement for the ZIP archive of the paid Rebex library that RoyalSecurityInterface
// calls, handing on to SharpZipLib: password-protected AES entries, deflated.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Rebex.IO.Compression
{
    public enum ArchiveStreamCloseMode
    {
        /// <summary>The stream stays open when the archive is disposed.</summary>
        LeaveOpen = 1,
    }

    public enum ArchiveSaveMode
    {
        /// <summary>Changes are written only when Save is called.</summary>
        Delayed = 1,
    }

    public enum CompressionMethod
    {
        Deflate = 8,
    }

    /// <summary>
    /// The value is the AES key size in bits.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        Aes256 = 256,
    }

    public enum ArchiveSaveAction
    {
        /// <summary>The whole archive is written from the start of its stream.</summary>
        Rewrite = 1,
    }

    /// <summary>
    /// A ZIP archive over a stream: it reads the archive the stream holds, or starts an empty one.
    /// </summary>
    public sealed class ZipArchive : IDisposable
    {
        private readonly Stream stream;
        private readonly ArchiveStreamCloseMode closeMode;
        private readonly ZipFile zipFile;
        private readonly List<KeyValuePair<string, byte[]>> added = new List<KeyValuePair<string, byte[]>>();

        public ZipArchive(Stream stream, ArchiveStreamCloseMode closeMode)
        {
            this.stream = stream;
            this.closeMode = closeMode;
            if (stream.Length > 0)
            {
                this.zipFile = new ZipFile(stream, true);
            }
        }

        public ArchiveSaveMode SaveMode { get; set; }

        public int CompressionLevel { get; set; }

        public CompressionMethod CompressionMethod { get; set; }

        public EncryptionAlgorithm EncryptionAlgorithm { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// The archive's entries as it was read; an empty archive has none.
        /// </summary>
        public IEnumerable<ZipItem> Items
        {
            get
            {
                if (this.zipFile == null)
                {
                    yield break;
                }
                foreach (ZipEntry entry in this.zipFile)
                {
                    yield return new ZipItem(this, entry);
                }
            }
        }

        /// <summary>
        /// Adds the rest of the source stream as a file; it is written on Save.
        /// </summary>
        public void AddFile(Stream source, string name)
        {
            using (var buffer = new MemoryStream())
            {
                source.CopyTo(buffer);
                this.added.Add(new KeyValuePair<string, byte[]>(name, buffer.ToArray()));
            }
        }

        public void Save(ArchiveSaveAction action)
        {
            if (this.SaveMode != ArchiveSaveMode.Delayed || action != ArchiveSaveAction.Rewrite)
            {
                throw new NotSupportedException("Saving not supported: " + this.SaveMode + " " + action);
            }
            this.stream.SetLength(0);
            using (var output = new ZipOutputStream(this.stream) { IsStreamOwner = false })
            {
                output.Password = this.Password;
                output.SetLevel(this.CompressionLevel);
                foreach (var file in this.added)
                {
                    var entry = new ZipEntry(file.Key)
                    {
                        CompressionMethod = (ICSharpCode.SharpZipLib.Zip.CompressionMethod)this.CompressionMethod,
                        AESKeySize = (int)this.EncryptionAlgorithm,
                    };
                    output.PutNextEntry(entry);
                    output.Write(file.Value, 0, file.Value.Length);
                    output.CloseEntry();
                }
                output.Finish();
            }
        }

        public void Dispose()
        {
            ((IDisposable)this.zipFile)?.Dispose();
            if (this.closeMode != ArchiveStreamCloseMode.LeaveOpen)
            {
                this.stream.Dispose();
            }
        }

        internal byte[] Read(ZipEntry entry)
        {
            this.zipFile.Password = this.Password;
            using (Stream input = this.zipFile.GetInputStream(entry))
            using (var buffer = new MemoryStream())
            {
                input.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }

    public sealed class ZipItem
    {
        private readonly ZipArchive archive;
        private readonly ZipEntry entry;

        internal ZipItem(ZipArchive archive, ZipEntry entry)
        {
            this.archive = archive;
            this.entry = entry;
        }

        public string Name
        {
            get { return this.entry.Name; }
        }

        public bool IsFile
        {
            get { return this.entry.IsFile; }
        }

        /// <summary>
        /// The file's content, decrypted with the archive's password and inflated.
        /// </summary>
        public byte[] GetContent()
        {
            return this.archive.Read(this.entry);
        }
    }
}
