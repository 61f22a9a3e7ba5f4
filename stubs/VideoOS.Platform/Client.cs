// Stand-in for the clients' SDK (namespace VideoOS.Platform.Client): the Smart Client's toolbar,
// view groups and camera tiles. Only the members the plug-in calls, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VideoOS.Platform.Client
{
    public abstract class WorkSpaceToolbarPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }

        /// <summary>
        /// Where the client shows the plug-in's button; the plug-in fills it in Init.
        /// </summary>
        public WorkSpaceToolbarPlaceDefinition WorkSpaceToolbarPlaceDefinition { get; } = new WorkSpaceToolbarPlaceDefinition();

        public abstract void Init();
        public abstract WorkSpaceToolbarPluginInstance GenerateWorkSpaceToolbarPluginInstance();
        public abstract void Close();
    }

    public class WorkSpaceToolbarPlaceDefinition
    {
        public List<Guid> WorkSpaceIds { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public abstract class WorkSpaceToolbarPluginInstance
    {
        /// <summary>
        /// The text on the toolbar button.
        /// </summary>
        public string Title { get; set; }

        public abstract void Init(Item window);
        public abstract void Activate();
        public abstract void Close();
    }

    public enum WorkSpaceState
    {
        Normal,
    }

    public delegate void NewImageViewerControlHandler(ImageViewerAddOn imageViewerAddOn);

    public class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("7c3e5a91-0b2d-4f86-9e4a-6d1f8b3c5e27");
        public static readonly Guid PlaybackBuildInWorkSpaceId = new Guid("f1a4d7c2-5e8b-4a39-b6c0-9e2d4f7a1c38");

        private readonly List<Item> viewGroups = new List<Item>();

        public static ClientControl Instance { get; } = new ClientControl();

        /// <summary>
        /// The client invokes it for every new camera tile.
        /// </summary>
        public NewImageViewerControlHandler NewImageViewerControlEvent;

        public List<Item> GetViewGroupItems()
        {
            return viewGroups.ToList();
        }

        public Item CreateTemporaryGroupItem(string name)
        {
            var group = new ConfigItem(new FQID { ObjectId = Guid.NewGuid(), Kind = Kind.View }, name);
            viewGroups.Add(group);
            return group;
        }
    }

    public class WindowInformation
    {
        public Guid WindowId { get; set; }
    }

    public class ActiveElementsOverlayRenderParameters
    {
        public bool FollowDigitalZoom { get; set; }
        public bool ShowAlways { get; set; }
        public int ZOrder { get; set; }
    }

    /// <summary>
    /// One camera tile. The plug-in reads its tile index by reflection through
    /// _cameraContentHolder, so the stand-in carries those members.
    /// </summary>
    public class ImageViewerAddOn
    {
        private readonly CameraContentHolder _cameraContentHolder;
        private readonly Dictionary<Guid, IEnumerable<FrameworkElement>> overlays = new Dictionary<Guid, IEnumerable<FrameworkElement>>();

        public ImageViewerAddOn(FQID cameraFQID, Guid windowId, int index)
        {
            CameraFQID = cameraFQID;
            WindowInformation = new WindowInformation { WindowId = windowId };
            var viewItem = new object();
            _cameraContentHolder = new CameraContentHolder(viewItem, new ViewGrid(viewItem, index));
        }

        public FQID CameraFQID { get; }
        public WindowInformation WindowInformation { get; }

        /// <summary>
        /// The client invokes it when the tile closes.
        /// </summary>
        public EventHandler CloseEvent;

        public Guid ActiveElementsOverlayAdd(IEnumerable<FrameworkElement> elements, ActiveElementsOverlayRenderParameters parameters)
        {
            var overlayId = Guid.NewGuid();
            overlays[overlayId] = elements;
            return overlayId;
        }

        public void ActiveElementsOverlayUpdate(Guid overlayId, IEnumerable<FrameworkElement> elements)
        {
            overlays[overlayId] = elements;
        }
    }

    internal class ContentHolder
    {
        public ContentHolder(object viewItem)
        {
            ViewItem = viewItem;
        }

        public object ViewItem { get; }
    }

    internal class CameraContentHolder : ContentHolder
    {
        public CameraContentHolder(object viewItem, ViewGrid containingGrid) : base(viewItem)
        {
            ContainingGrid = containingGrid;
        }

        public ViewGrid ContainingGrid { get; }
    }

    internal class ViewGrid
    {
        private readonly Dictionary<object, int> positions = new Dictionary<object, int>();

        public ViewGrid(object viewItem, int index)
        {
            positions[viewItem] = index;
        }

        private int GetGridPositionOfViewItem(object viewItem)
        {
            return positions[viewItem];
        }
    }
}
