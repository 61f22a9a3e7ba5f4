/*
 * A camera's configuration tab for drawing polygons over a still frame from that camera, hosting a
 * WPF drawing control inside a WinForms tab. Init restores the saved polygons from the camera
 * item's associated property. It also starts a background worker that opens a live JPEG feed,
 * shows the first frame behind the canvas, and closes the feed. Every drawing edit is passed on as
 * a configuration change, and ValidateAndSave writes the closed polygons back to the camera item.
 * The AutoResetEvent links the worker, the frame callback and Close: whichever of the last two
 * fires first releases the worker.
 */
using SuspectTracking.Admin.Views.UserControls;
using SuspectTracking.Models;
using SuspectTracking.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Client;
using VideoOS.Platform.Live;

namespace SuspectTracking.Admin.TabControls
{
    public class PolygonBuilderTabControl : TabUserControl
    {
        /// <summary>
        /// Bridges the WPF control into the WinForms tab, and is disposed in Close.
        /// </summary>
        private readonly ElementHost elementHost;
        private Item cameraItem;
        /// <summary>
        /// Starts unsignalled. If Set runs before the worker reaches WaitOne, the event stays
        /// signalled, so the wait still passes at once.
        /// </summary>
        private AutoResetEvent resetEvent;
        private readonly RuntimeRoundedCornersUserControl runtimeRoundedCornersUserControl = new RuntimeRoundedCornersUserControl();

        public PolygonBuilderTabControl(Item cameraItem)
        {
            this.cameraItem = cameraItem;
            this.resetEvent = new AutoResetEvent(false);

            runtimeRoundedCornersUserControl.InitializeComponent();
            // Unsubscribed again in Close before the host is disposed.
            runtimeRoundedCornersUserControl.DrawingEditChanged += RuntimeRoundedCornersUserControl_DrawingEditChanged;

            elementHost = new ElementHost();
            elementHost.Child = runtimeRoundedCornersUserControl;
            elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(elementHost);
        }

        public override void Init()
        {
            // First load associated property if present.
            List<CustomPolygonData> result = cameraItem.GetAssociatedPropertySuspectTrackingData();
            // Null means nothing was stored yet, so the canvas keeps only the empty polygon
            // created in the control's constructor.
            if (result != null)
            {
                runtimeRoundedCornersUserControl.InitializeCanvas(result);
            }

            // Initialize camera view behind canvas.
            Task.Run(() => InitializeImageViewer());

            // Grid, scroll viewer and canvas are held to the same size that is requested from the
            // JPEG source and given to the image viewer, so corner coordinates and frame pixels
            // share one scale.
            runtimeRoundedCornersUserControl.WorkingGrid.MaxHeight = Constants.AbsoluteHeight;
            runtimeRoundedCornersUserControl.WorkingGrid.MaxWidth = Constants.AbsoluteWidth;

            runtimeRoundedCornersUserControl.CanvasScrollViewer.MaxHeight = Constants.AbsoluteHeight;
            runtimeRoundedCornersUserControl.CanvasScrollViewer.MaxWidth = Constants.AbsoluteWidth;

            runtimeRoundedCornersUserControl.WorkingCanvas.Height = Constants.AbsoluteHeight;
            runtimeRoundedCornersUserControl.WorkingCanvas.Width = Constants.AbsoluteWidth;
            // Keeps corner handles dragged past the edge from being drawn outside the canvas.
            runtimeRoundedCornersUserControl.WorkingCanvas.ClipToBounds = true;

            // Disable view if license is missing.
            if (!SuspectTrackingDefinition.SiteLicenseHandler.IsLicenseOk)
            {
                // Only the drawing control is disabled; the frame fetch started above still runs.
                runtimeRoundedCornersUserControl.IsEnabled = false;
                MessageBox.Show("No valid license found. Cannot activate Fabrikam Suspect Tracking functionality."
                    , "Warning!"
                    , MessageBoxButton.OK
                    , MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Starts a live JPEG feed, waits for one frame or for the tab to close, then closes it.
        /// This blocks the calling thread.
        /// </summary>
        private void InitializeImageViewer()
        {
            // Create Jpeg live source, and fix its flags
            var jpegLiveSource = new JPEGLiveSource(cameraItem);
            jpegLiveSource.StreamId = Guid.Empty;
            jpegLiveSource.LiveModeStart = true;
            // Frames are requested at canvas size, so they fill the canvas without rescaling.
            jpegLiveSource.Height = Constants.AbsoluteHeight;
            jpegLiveSource.Width = Constants.AbsoluteWidth;
            // starts the decoding of this live source
            jpegLiveSource.Init();
            jpegLiveSource.LiveContentEvent += JPEGLiveSource_LiveContentEvent;

            // wait for the first image, or for Close, and then stop live feed
            resetEvent.WaitOne();

            // Detached before Close so that no further frames reach the handler once the single
            // frame has been taken.
            jpegLiveSource.LiveContentEvent -= JPEGLiveSource_LiveContentEvent;
            jpegLiveSource.Close();
        }

        private void JPEGLiveSource_LiveContentEvent(object sender, EventArgs e)
        {
            BitmapSource decoderFrame;
            // Other argument types are ignored and do not release the waiting worker.
            LiveContentEventArgs liveContentEventArgs = e as LiveContentEventArgs;
            if (liveContentEventArgs != null)
            {
                if (liveContentEventArgs.LiveContent != null)
                {
                    // convert the binary data into images
                    using (var stream = new MemoryStream(liveContentEventArgs.LiveContent.Content))
                    {
                        // OnLoad decodes the whole stream now, so the frame stays usable after the
                        // using block disposes the MemoryStream.
                        BitmapDecoder decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                        decoderFrame = decoder.Frames[0];

                        // The image control belongs to the UI thread, so it is updated through the
                        // dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            runtimeRoundedCornersUserControl.ImageViewer.Source = decoderFrame;
                            runtimeRoundedCornersUserControl.ImageViewer.Height = Constants.AbsoluteHeight;
                            runtimeRoundedCornersUserControl.ImageViewer.Width = Constants.AbsoluteWidth;
                        });
                    }
                }
                else
                {
                    // No content still ends the wait below, so the feed is closed after this
                    // warning instead of retrying.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show("Unable to fetch image from camera"
                        , "Warning!"
                        , System.Windows.MessageBoxButton.OK
                        , System.Windows.MessageBoxImage.Warning);
                    });
                }
                // Reached after both branches, so the first content event of either kind lets the
                // worker close the feed.
                resetEvent.Set();
            }
        }

        public override bool ValidateAndSave()
        {
            // Only closed polygons are converted, so a half-drawn polygon is dropped on save.
            var data = runtimeRoundedCornersUserControl.ToCustomPolygonData();
            cameraItem.SaveSuspectTrackingDataAssociatedProperty(data);

            // No validation is done; saving always reports success.
            return true;
        }

        private void RuntimeRoundedCornersUserControl_DrawingEditChanged(object sender, EventArgs e)
        {
            // Forwards each canvas edit to the base class as a configuration change.
            FireConfigurationChanged();
        }

        /// <summary>
        /// Unsubscribes from the user control before the host is disposed, and releases a worker
        /// still waiting for a frame.
        /// </summary>
        public override void Close()
        {
            // Releases the worker first, so the live feed is closed even if no frame ever came.
            resetEvent.Set();
            runtimeRoundedCornersUserControl.DrawingEditChanged -= RuntimeRoundedCornersUserControl_DrawingEditChanged;
            elementHost.Dispose();
            Controls.Clear();
            base.Close();
        }
    }
}
