// Stand-in for the clients' SDK (namespace VideoOS.Platform.Live): a camera is a device that
// can't be had, so the live source sends blank JPEG frames of the asked size.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace VideoOS.Platform.Live
{
    public class JPEGLiveSource
    {
        private volatile bool running;

        /// <summary>
        /// Every camera gives the same blank picture.
        /// </summary>
        public JPEGLiveSource(Item camera)
        {
        }

        public Guid StreamId { get; set; }
        public bool LiveModeStart { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        public event EventHandler LiveContentEvent;

        /// <summary>
        /// Starts a worker thread that raises LiveContentEvent now and then until Close.
        /// </summary>
        public void Init()
        {
            running = true;
            var worker = new Thread(() =>
            {
                while (running)
                {
                    Thread.Sleep(100);
                    LiveContentEvent?.Invoke(this, new LiveContentEventArgs(new LiveSourceContent { Content = BlankFrame() }));
                }
            }) { IsBackground = true };
            worker.Start();
        }

        public void Close()
        {
            running = false;
        }

        private byte[] BlankFrame()
        {
            using (var bitmap = new Bitmap(Width, Height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }

    public class LiveContentEventArgs : EventArgs
    {
        public LiveContentEventArgs(LiveSourceContent liveContent)
        {
            LiveContent = liveContent;
        }

        public LiveSourceContent LiveContent { get; }
    }

    public class LiveSourceContent
    {
        public byte[] Content { get; set; }
    }
}
