using System.Collections.Generic;
using System.IO;
using Rebex.IO.Compression;
using Rebex.Security;
using Rebex.Security.Cryptography;

namespace DallaRex.SecurityInterface.Desktop
{
    internal sealed class QueueQueue
    {
        internal static FileEncryption IncreaseReference()
        {
            return new FileEncryption();
        }
    }

    internal sealed class PathEditor
    {
        internal static void IncreaseReference(FileEncryption encryption, FileEncryptionAlgorithm algorithm)
        {
            encryption.EncryptionAlgorithm = algorithm;
        }
    }

    internal sealed class FormEditor
    {
        internal static void IncreaseReference(FileEncryption encryption, string password, KeyDerivationAlgorithm algorithm)
        {
            encryption.SetPassword(password, algorithm);
        }
    }

    internal sealed class DiskEventArgs
    {
        internal static void IncreaseReference(FileEncryption encryption, Stream input, Stream output)
        {
            encryption.Encrypt(input, output);
        }
    }

    internal sealed class ActivatorContext
    {
        internal static void IncreaseReference(FileEncryption encryption, Stream input, Stream output)
        {
            encryption.Decrypt(input, output);
        }
    }

    internal sealed class ResourceQueue
    {
        internal static HashingAlgorithm IncreaseReference(HashingAlgorithmId id)
        {
            return new HashingAlgorithm(id);
        }
    }

    internal sealed class XmlFileSettings
    {
        internal static void IncreaseReference(HashingAlgorithm algorithm, HashingAlgorithmKeyMode keyMode)
        {
            algorithm.KeyMode = keyMode;
        }
    }

    internal sealed class Aspect
    {
        internal static void IncreaseReference(HashingAlgorithm algorithm, byte[] key)
        {
            algorithm.SetKey(key);
        }
    }

    internal sealed class EditorAttribute
    {
        internal static byte[] IncreaseReference(HashingAlgorithm algorithm, byte[] data)
        {
            return algorithm.ComputeHash(data);
        }
    }

    internal sealed class ServerStream
    {
        internal static ZipArchive IncreaseReference(Stream stream, ArchiveStreamCloseMode closeMode)
        {
            return new ZipArchive(stream, closeMode);
        }
    }

    internal sealed class ProjectOptions
    {
        internal static void IncreaseReference(ZipArchive archive, ArchiveSaveMode saveMode)
        {
            archive.SaveMode = saveMode;
        }
    }

    internal sealed class SelectionTree
    {
        internal static void IncreaseReference(ZipArchive archive, int level)
        {
            archive.CompressionLevel = level;
        }
    }

    internal sealed class ServerOptions
    {
        internal static void IncreaseReference(ZipArchive archive, CompressionMethod method)
        {
            archive.CompressionMethod = method;
        }
    }

    internal sealed class DriveSettings
    {
        internal static void IncreaseReference(ZipArchive archive, EncryptionAlgorithm algorithm)
        {
            archive.EncryptionAlgorithm = algorithm;
        }
    }

    internal sealed class DatabaseType
    {
        internal static void IncreaseReference(ZipArchive archive, string password)
        {
            archive.Password = password;
        }
    }

    internal sealed class PartitionLayout
    {
        internal static void IncreaseReference(ZipArchive archive, Stream source, string name)
        {
            archive.AddFile(source, name);
        }
    }

    internal sealed class EmulatorOptions
    {
        internal static void IncreaseReference(ZipArchive archive, ArchiveSaveAction action)
        {
            archive.Save(action);
        }
    }

    internal sealed class PaneDictionary
    {
        internal static IEnumerable<ZipItem> IncreaseReference(ZipArchive archive)
        {
            return archive.Items;
        }
    }

    internal sealed class ConfigEditor
    {
        internal static bool IncreaseReference(ZipItem item)
        {
            return item.IsFile;
        }
    }

    internal sealed class EmulatorStream
    {
        internal static string IncreaseReference(ZipItem item)
        {
            return item.Name;
        }
    }

    internal sealed class LineInfo
    {
        internal static byte[] IncreaseReference(ZipItem item)
        {
            return item.GetContent();
        }
    }
}
