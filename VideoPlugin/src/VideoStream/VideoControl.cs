using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace VideoPlugin.VideoStream
{
    /// <summary>
    /// The picture box the video is drawn in. One GstDecoder renders into its window; each stream
    /// is a VideoLink whose buffers a background loop pushes into the decoder.
    /// </summary>
    public class VideoControl : PictureBox
    {
        // ximagesink lets clicks on the picture reach MouseDown; videoscale letterboxes the frame.
        private const string PIPELINE = "appsrc name=source caps=video/x-h264,stream-format=byte-stream ! h264parse ! avdec_h264 ! videoconvert ! videoscale ! ximagesink sync=false";
        private const string VIDEO_REQUEST_PASSWORD = "VIDEO_REQUEST_PASSWORD";

        private readonly GstDecoder decoder;
        private VideoLink link;
        private Thread streamThread;
        private volatile bool streaming;

        public bool IsInitialized { get { return decoder.IsInitialized; } }
        public int FrameWidth { get { return decoder.GetFrameWidth; } }
        public int FrameHeight { get { return decoder.GetFrameHeight; } }

        /// <summary>
        /// Raised with the MouseEventArgs of each press on the picture.
        /// </summary>
        public new event EventHandler MouseDown;

        public VideoControl()
        {
            decoder = new GstDecoder(PIPELINE, Handle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseDown?.Invoke(this, e);
        }

        /// <summary>
        /// Replaces any running stream. A host that is not an address throws to the caller.
        /// </summary>
        public void StartStream(ConnectionSetting setting)
        {
            StopStream();
            var newLink = new VideoLink(setting.UseAESKey, Encoding.ASCII.GetBytes(setting.AESKey ?? ""), VIDEO_REQUEST_PASSWORD);
            newLink.ClientConnect(setting.Host, setting.Port);
            newLink.SendPassword();
            link = newLink;
            streaming = true;
            streamThread = new Thread(() => StreamLoop(newLink)) { IsBackground = true, Name = "Video Stream Thread" };
            streamThread.Start();
        }

        public void StopStream()
        {
            if (link == null) return;
            streaming = false;
            streamThread.Join();
            link.ClientDisconnect();
            link = null;
        }

        private void StreamLoop(VideoLink streamLink)
        {
            while (streaming)
            {
                int length = streamLink.ReceiveData();
                if (length > 0)
                {
                    decoder.PushBuffer(streamLink.dataBuffer);
                }
                else if (length == 0)
                {
                    Thread.Sleep(1);
                }
            }
        }
    }
}
