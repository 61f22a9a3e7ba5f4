// Stand-in for the video management system's clients and their SDK (namespace VideoOS.Platform),
// which can't be had here: only the members the plug-in calls, written from those callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    /// <summary>
    /// What a client finds in a plug-in's assembly and calls.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract string Manufacturer { get; }
        public abstract string VersionString { get; }
        public abstract Image Icon { get; }
        public abstract ICollection<TabPlugin> TabPlugins { get; }
        public abstract List<BackgroundPlugin> BackgroundPlugins { get; }
        public abstract List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins { get; }
        public abstract System.Collections.ObjectModel.Collection<LicenseInformation> PluginLicenseRequest { get; }

        public abstract void Init();
        public abstract void Close();
    }

    public enum EnvironmentType
    {
        SmartClient,
        Administration,
    }

    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        /// <summary>
        /// Set by the program that plays the client.
        /// </summary>
        public EnvironmentType EnvironmentType { get; set; }

        /// <summary>
        /// Root of the site's item tree; whoever plays the client adds cameras, screens and windows.
        /// </summary>
        public Item MasterSite { get; } = new ConfigItem(new FQID { ObjectId = Guid.NewGuid() }, "Site");

        /// <summary>
        /// The message bus is the client's: this stand-in writes the message out.
        /// </summary>
        public void SendMessage(Message message)
        {
            SendMessage(message, null);
        }

        public void SendMessage(Message message, FQID destination)
        {
            var fields = message.Data?.GetType().GetProperties().Select(p => $"{p.Name}={p.GetValue(message.Data)}");
            Console.WriteLine($"{message.MessageId} [{string.Join(", ", fields ?? Enumerable.Empty<string>())}] to {destination?.ToString() ?? "all"}");
        }
    }

    public class FQID
    {
        public Guid ObjectId { get; set; }
        public Guid Kind { get; set; }

        public override string ToString()
        {
            return ObjectId.ToString();
        }
    }

    public static class Kind
    {
        public static readonly Guid Camera = new Guid("5f3a9c2e-8b41-4d7a-a6e0-2c9d1f4b7a32");
        public static readonly Guid View = new Guid("a8e2c6f1-4d93-4b5e-8f07-3e1b9d5c2a43");
        public static readonly Guid Window = new Guid("c4b91e7d-2a6f-4c38-b5d9-7f2e0a6c1b54");
        public static readonly Guid Screen = new Guid("e9f05a3b-7c12-4e6d-9a84-1d5c3b7e2f65");
    }

    public enum FolderType
    {
        No,
        UserDefined,
    }

    public class Item
    {
        protected readonly List<Item> children = new List<Item>();

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; }
        public string Name { get; }

        public List<Item> GetChildren()
        {
            return children.ToList();
        }
    }

    public class ConfigItem : Item
    {
        public ConfigItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        /// <summary>
        /// A view gets a <see cref="ViewAndLayoutItem"/>; the child is kept and returned.
        /// </summary>
        public ConfigItem AddChild(string name, Guid kind, FolderType folderType)
        {
            var fqid = new FQID { ObjectId = Guid.NewGuid(), Kind = kind };
            var child = kind == Kind.View ? new ViewAndLayoutItem(fqid, name) : new ConfigItem(fqid, name);
            children.Add(child);
            return child;
        }

        /// <summary>
        /// Empty here. In the SDK this call stores the item's changed properties.
        /// </summary>
        public void PropertiesModified()
        {
        }
    }

    public class ViewAndLayoutItem : ConfigItem
    {
        public static readonly Guid CameraBuiltinId = new Guid("2d6b8f3e-9a15-4c7b-b2e8-5a0c4d9f1e76");

        private readonly SortedDictionary<int, (Guid builtinId, Dictionary<string, string> properties)> viewItems =
            new SortedDictionary<int, (Guid, Dictionary<string, string>)>();

        public ViewAndLayoutItem(FQID fqid, string name) : base(fqid, name)
        {
        }

        public Rectangle[] Layout { get; set; }

        public void InsertBuiltinViewItem(int index, Guid builtinId, Dictionary<string, string> properties)
        {
            viewItems[index] = (builtinId, properties);
        }

        /// <summary>
        /// Empty here, so the view and its items live only in memory. The SDK's Save stores the
        /// view in the client's configuration.
        /// </summary>
        public void Save()
        {
        }
    }

    public class Configuration
    {
        private readonly ConcurrentDictionary<(Guid item, Guid plugin), Dictionary<string, string>> saved =
            new ConcurrentDictionary<(Guid, Guid), Dictionary<string, string>>();

        public static Configuration Instance { get; } = new Configuration();

        public List<Item> GetItemsByKind(Guid kind)
        {
            return Descendants(EnvironmentManager.Instance.MasterSite).Where(i => i.FQID.Kind == kind).ToList();
        }

        public Item GetItem(Guid id, Guid kind)
        {
            return GetItemsByKind(kind).FirstOrDefault(i => i.FQID.ObjectId == id);
        }

        /// <summary>
        /// What was last saved for this item and plug-in, for the life of the process.
        /// </summary>
        public AssociatedProperties GetAssociatedProperties(Item item, Guid pluginId)
        {
            var key = (item.FQID.ObjectId, pluginId);
            saved.TryGetValue(key, out var properties);
            return new AssociatedProperties(properties, stored => saved[key] = stored);
        }

        private static IEnumerable<Item> Descendants(Item item)
        {
            return item.GetChildren().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
