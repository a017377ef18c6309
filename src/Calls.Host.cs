using System.Collections.Generic;
using DallaRexLibrary;

namespace DallaRex.SecurityInterface.Desktop
{
    /// <summary>
    /// The password hash the document holds.
    /// </summary>
    internal sealed class ActionManager
    {
        internal static string IncreaseReference(DallaRexLibrary.DallaRex document)
        {
            return document.PasswordHash;
        }
    }

    internal sealed class ConditionLayout
    {
        internal static SecureContainerConfiguration IncreaseReference()
        {
            return new SecureContainerConfiguration();
        }
    }

    internal sealed class PageSet
    {
        internal static string IncreaseReference(SecureContainerConfiguration config)
        {
            return config.Password;
        }
    }

    internal sealed class ActivityLoader
    {
        internal static List<SecureContainerItem> IncreaseReference(SecureContainerConfiguration config)
        {
            return config.Items;
        }
    }

    internal sealed class ReferenceList
    {
        internal static void IncreaseReference(SecureContainerConfiguration config, List<SecureContainerItem> items)
        {
            config.Items = items;
        }
    }

    internal sealed class DatabaseFactory
    {
        internal static List<SecureContainerItem> IncreaseReference()
        {
            return new List<SecureContainerItem>();
        }
    }

    internal sealed class ImageStream
    {
        internal static void IncreaseReference(List<SecureContainerItem> items, SecureContainerItem item)
        {
            items.Add(item);
        }
    }

    internal sealed class DirectoryCollection
    {
        internal static SecureContainerItem IncreaseReference()
        {
            return new SecureContainerItem();
        }
    }

    internal sealed class ClientProvider
    {
        internal static SecureContainerItemTypes IncreaseReference(SecureContainerItem item)
        {
            return item.ItemType;
        }
    }

    internal sealed class EmulatorType
    {
        internal static void IncreaseReference(SecureContainerItem item, SecureContainerItemTypes itemType)
        {
            item.ItemType = itemType;
        }
    }

    internal sealed class ServerDictionary
    {
        internal static byte[] IncreaseReference(SecureContainerItem item)
        {
            return item.Data;
        }
    }

    internal sealed class AssistantSite
    {
        internal static void IncreaseReference(SecureContainerItem item, byte[] data)
        {
            item.Data = data;
        }
    }
}
