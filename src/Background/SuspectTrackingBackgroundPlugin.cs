/*
 * Draws a clickable overlay on each camera image viewer in the Smart Client and keeps a camera
 * history for each view position, so an operator can follow a subject from camera to camera. When
 * a viewer appears, its grid index and window are found through reflection, and the camera is
 * reported to that position's history. Polygons stored on the camera are then drawn with home and
 * back buttons. Clicks mark the history's next action and ask the same position to show another
 * camera. Shared state changes show or hide every tracked overlay.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Logging;
using CustomDevelopment.Common;
using CustomDevelopment.Common.Helpers.VideoOSUtil;
using SuspectTracking.Models;
using SuspectTracking.Utils;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace SuspectTracking.Background
{
    public class SuspectTrackingBackgroundPlugin : BackgroundPlugin
    {
        public override Guid Id
        {
            get { return SuspectTrackingDefinition.SuspectTrackingBackgroundPluginId; }
        }

        public override string Name
        {
            get { return "SuspectTracking BackgroundPlugin"; }
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            get
            {
                return new List<EnvironmentType>
                    {EnvironmentType.SmartClient};
            }
        }

        /// <summary>
        /// Holds the latest overlay items for each position. Lookups by the ViewPositionData
        /// carried on polygons and buttons only match if that type compares by content.
        /// </summary>
        private readonly ConcurrentDictionary<ViewPositionData, OverlayItems> viewPosition2OverlayItems =
            new ConcurrentDictionary<ViewPositionData, OverlayItems>();

        /// <summary>
        /// Histories are only added here and never removed, so a position's trail survives viewers
        /// closing and reopening on it.
        /// </summary>
        private readonly ConcurrentDictionary<ViewPositionData, CameraHistory> viewPosition2History =
            new ConcurrentDictionary<ViewPositionData, CameraHistory>();

        /// <summary>
        /// Maps each overlay id returned by ActiveElementsOverlayAdd to its viewer, so
        /// State_Changed can push updates to it.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ImageViewerAddOn> overlayId2ImageViewerAddOn =
            new ConcurrentDictionary<Guid, ImageViewerAddOn>();

        /// <summary>
        /// Starts hidden, so overlays created before any StateChanged event stay hidden until the
        /// shared state is shown.
        /// </summary>
        private Visibility currentVisibilityState = Visibility.Hidden;

        /// <summary>
        /// Subscriptions made here are undone in Close, so the same handlers must be passed to
        /// both.
        /// </summary>
        public override void Init()
        {
            ClientControl.Instance.NewImageViewerControlEvent += NewImageViewerControlEvent;
            CrossPluginHandler.StateChanged += State_Changed;
        }


        public override void Close()
        {
            ClientControl.Instance.NewImageViewerControlEvent -= NewImageViewerControlEvent;
            CrossPluginHandler.StateChanged -= State_Changed;
        }

        /// <summary>
        /// Re-applies visibility to every registered overlay. An overlay is skipped when its
        /// position can no longer be resolved or has no stored items.
        /// </summary>
        private void State_Changed(object sender, StateEventArgs e)
        {
            var visibility = e.IsHidden ? Visibility.Hidden : Visibility.Visible;
            currentVisibilityState = visibility;

            foreach (var kv in overlayId2ImageViewerAddOn)
            {
                var overlayId = kv.Key;
                var imageViewerAddOn = kv.Value;
                if (TryGetViewPositionData(imageViewerAddOn, out var viewPositionData) &&
                    viewPosition2OverlayItems.TryGetValue(viewPositionData, out var overlayItems))
                {
                    // A position without any history counts as empty, the same as a history with
                    // no entries.
                    bool isHistoryEmpty = !viewPosition2History.TryGetValue(viewPositionData, out var history) ||
                                          history.IsEmpty();
                    overlayItems.SetItemsVisibility(currentVisibilityState, isHistoryEmpty);
                    imageViewerAddOn.ActiveElementsOverlayUpdate(overlayId, overlayItems);
                }
            }
        }

        /// <summary>
        /// Viewers without a camera, or whose grid position cannot be resolved, get no overlay and
        /// no close handler.
        /// </summary>
        private void NewImageViewerControlEvent(ImageViewerAddOn imageViewerAddOn)
        {
            if (imageViewerAddOn.CameraFQID != null &&
                TryGetViewPositionData(imageViewerAddOn, out var viewPositionData))
            {
                imageViewerAddOn.CloseEvent += ImageViewerAddOn_CloseEvent;

                // Get-or-create: the first viewer at a position starts its history, and later
                // viewers there reuse it.
                if (!viewPosition2History.TryGetValue(viewPositionData, out CameraHistory history))
                {
                    history = new CameraHistory();
                    viewPosition2History.TryAdd(viewPositionData, history);
                }
                
                history.ReportNewEntry(imageViewerAddOn.CameraFQID.ObjectId);

                // Polygon definitions come from the camera's stored properties. The polygon mouse
                // handler and the two button handlers are wired in through Initialize.
                var customPolygonDataList = imageViewerAddOn.CameraFQID.GetAssociatedPropertySuspectTrackingData();
                var overlayItems = new OverlayItems();
                overlayItems.Initialize(viewPositionData, customPolygonDataList, CustomPolygon_MouseDown,
                    HomeButton_Click,
                    BackButton_Click);
                // The history is consulted after the current camera has been reported to it.
                overlayItems.SetItemsVisibility(currentVisibilityState, history.IsEmpty());

                var overlayId = imageViewerAddOn.ActiveElementsOverlayAdd(overlayItems,
                    new ActiveElementsOverlayRenderParameters
                    {
                        FollowDigitalZoom = true,
                        ShowAlways = true,
                        ZOrder = 1
                    });

                // AddOrUpdate replaces the overlay items for a position; the viewer's overlay stays
                // registered until the viewer closes.
                overlayId2ImageViewerAddOn.AddOrUpdate(overlayId, imageViewerAddOn);
                viewPosition2OverlayItems.AddOrUpdate(viewPositionData, overlayItems);
            }
        }

        /// <summary>
        /// Detaches itself from this button before switching, so further clicks on the same button
        /// are ignored. The ClearHistory action is set before the home camera is requested.
        /// </summary>
        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CustomButton cb && viewPosition2History.TryGetValue(cb.ViewPositionData, out var history))
            {
                cb.Click -= HomeButton_Click;
                history.SetNextAction(HistoryAction.ClearHistory);
                SetCameraInView(cb.ViewPositionData, history.GetHomeCamera());
            }
        }

        /// <summary>
        /// Works like the home button, but marks RemoveFromHistory and asks for the previous camera
        /// instead.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CustomButton cb && viewPosition2History.TryGetValue(cb.ViewPositionData, out var history))
            {
                cb.Click -= BackButton_Click;
                history.SetNextAction(HistoryAction.RemoveFromHistory);
                SetCameraInView(cb.ViewPositionData, history.GetPreviousCamera());
            }
        }

        /// <summary>
        /// Finds the viewer's cell index in its view grid, plus its window id. This reads
        /// non-public members of the viewer through reflection.
        /// </summary>
        private bool TryGetViewPositionData(ImageViewerAddOn imageViewerAddOn, out ViewPositionData viewPositionData)
        {
            // Assigned before the try, so the out value is a fresh object even when the lookup
            // fails.
            viewPositionData = new ViewPositionData();
            try
            {
                var cameraContentHolder = imageViewerAddOn.GetType().GetField("_cameraContentHolder",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(
                    imageViewerAddOn);
                // If the private field is unset, falls back to the private getter method for the
                // content holder.
                if (cameraContentHolder == null)
                {
                    cameraContentHolder = imageViewerAddOn.GetType().GetMethod("GetCameraContentHolder",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(
                        imageViewerAddOn,
                        Array.Empty<object>());
                }

                var viewItem = cameraContentHolder.GetType().BaseType.GetProperty("ViewItem").GetValue(cameraContentHolder);
                var containingGrid = cameraContentHolder.GetType().GetProperty("ContainingGrid").GetValue(cameraContentHolder);


                // The grid reports the view item's position, which is converted to the int index
                // later used by SetCameraInViewCommand.
                var gridViewItemPos = containingGrid.GetType().GetMethod("GetGridPositionOfViewItem",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(containingGrid, new[] {viewItem});

                viewPositionData.Index = Convert.ToInt32(gridViewItemPos);
                viewPositionData.WindowId = imageViewerAddOn.WindowInformation.WindowId;
                return true;
            }
            catch (Exception ex)
            {
                ex.LogException();
            }

            return false;
        }

        /// <summary>
        /// Only left and right mouse buttons do anything; any other button is ignored.
        /// </summary>
        private void CustomPolygon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is CustomPolygon cp)
            {
                switch (e.ChangedButton)
                {
                    case MouseButton.Left:
                        HandleLeftMouseButton(cp);
                        break;
                    case MouseButton.Right:
                        HandleRightMouseButton(cp);
                        break;
                }
            }
        }

        private void HandleLeftMouseButton(CustomPolygon cp)
        {
            if (viewPosition2History.TryGetValue(cp.ViewPositionData, out var history))
            {
                // Detaches from this polygon before switching, so repeated clicks cannot queue
                // more camera changes.
                cp.MouseDown -= CustomPolygon_MouseDown;
                history.SetNextAction(HistoryAction.AddToHistory);
                SetCameraInView(cp.ViewPositionData, cp.CameraId);
            }
        }

        /// <summary>
        /// Opens the polygon's camera in its own floating window without changing the current view.
        /// </summary>
        private void HandleRightMouseButton(CustomPolygon cp)
        {
            // The GUID suffix gives each new view a unique name, so it can be found again by name
            // after saving.
            string viewName = $"Suspect Tracking {Guid.NewGuid()}";
            var tempGroupName = "Suspect Tracking Temporary";
            var viewGroupItem =
                ClientControl.Instance.GetViewGroupItems().FirstOrDefault(v => v.Name.Equals(tempGroupName)) as
                    ConfigItem;
            var tempGroupItem = viewGroupItem?.GetChildren()?.FirstOrDefault() as ConfigItem;

            // The temporary group and its child folder are created only on first use; later clicks
            // reuse the folder found under the group.
            if (viewGroupItem == null)
            {
                viewGroupItem = ClientControl.Instance.CreateTemporaryGroupItem(tempGroupName) as ConfigItem;
                tempGroupItem = viewGroupItem.AddChild("Suspect Tracking Temporary Group", Kind.View, FolderType.UserDefined);
            }

            var newView = tempGroupItem.AddChild(viewName, Kind.View, FolderType.No) as ViewAndLayoutItem;
            // A single rectangle covering the whole 1000 by 1000 layout space, so the view has
            // exactly one cell, index 0, where the camera goes.
            newView.Layout = new[] {new System.Drawing.Rectangle(0, 0, 1000, 1000)};
            newView.InsertBuiltinViewItem(0,
                ViewAndLayoutItem.CameraBuiltinId,
                new Dictionary<string, string>
                {
                    {"CameraId", $"{cp.CameraId}"}
                });

            // Saves the view and flags the group as modified before looking the view up again
            // under its name.
            newView.Save();
            viewGroupItem.PropertiesModified();

            var screen = Configuration.Instance.GetItemsByKind(Kind.Screen).FirstOrDefault();
            var window = Configuration.Instance.GetItemsByKind(Kind.Window).FirstOrDefault();
            var view = tempGroupItem.GetChildren().FirstOrDefault(v => v.Name.Equals(viewName));
            // If no screen, window or saved view is found, the view still exists but no floating
            // window opens.
            if (screen == null || window == null || view == null)
            {
                return;
            }

            MultiWindowCommandData commandData = new MultiWindowCommandData
            {
                MultiWindowCommand = "OpenFloatingWindow",
                Window = window.FQID,
                Screen = screen.FQID,
                View = view.FQID,
                Height = 1000,
                Width = 1500
            };
            EnvironmentManager.Instance.SendMessage(new Message("SmartClient.MultiWindowCommand", commandData));
        }

        /// <summary>
        /// Detaches the handler once, so the same viewer cannot trigger this cleanup again.
        /// </summary>
        private void ImageViewerAddOn_CloseEvent(object sender, EventArgs e)
        {
            if (sender is ImageViewerAddOn imageViewerAddOn)
            {
                imageViewerAddOn.CloseEvent -= ImageViewerAddOn_CloseEvent;
                // Drops the closed viewer's overlays, so later state changes no longer update them.
                foreach (var overlayId in overlayId2ImageViewerAddOn.Where(kv => kv.Value == imageViewerAddOn).Select(kv => kv.Key).ToList())
                {
                    overlayId2ImageViewerAddOn.TryRemove(overlayId, out _);
                }
            }
        }

        /// <summary>
        /// Unknown camera ids send nothing. Otherwise the command targets the grid index inside the
        /// window recorded for the position.
        /// </summary>
        private void SetCameraInView(ViewPositionData viewPositionData, Guid cameraId)
        {
            var camItem = Configuration.Instance.GetItem(cameraId, Kind.Camera);
            if (camItem != null)
            {
                var setCameraInViewCommand = new SetCameraInViewCommandData
                {
                    CameraFQID = camItem.FQID,
                    Index = viewPositionData.Index
                };

                EnvironmentManager.Instance.SendMessage(
                    new Message(MessageId.SmartClient.SetCameraInViewCommand, setCameraInViewCommand),
                    FQIDFactory.Create(viewPositionData.WindowId, Kind.Window));
            }
        }
       }
}
