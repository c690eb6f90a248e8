/*
 * Decodes bytes that application code pushes into a GStreamer pipeline built from a launch string,
 * and draws the video into a native window supplied by the caller. The constructor initializes
 * GStreamer, parses the pipeline, finds its input element, attaches the bus handlers and then
 * requests the Playing state. PushBuffer feeds data through that input element. Bus_SyncMessage
 * binds the video sink to the stored window handle. Setup failures show a message box instead of
 * throwing.
 */
using System;
using System.Windows.Forms;
using Gst;
using Gst.App;
using Gst.Video;

namespace VideoPlugin.VideoStream
{
    public class GstDecoder
    {
        AppSrc AppSource;
        Element Pipeline;
        IntPtr WindowHandle;
        bool isInitialized;
        /// <summary>
        /// Returns the fixed 1280x720 values set below; nothing in this class changes them.
        /// </summary>
        public int GetFrameHeight { get { return height;}}
        public int GetFrameWidth { get { return width; } }
        public bool IsInitialized { get { return isInitialized; } }
        int width = 1280;
        int height = 720;

        public GstDecoder(string gstPipeline, IntPtr renderSurfaceHandle)
        {
            try
            {
                // If this throws, the constructor returns with IsInitialized false, so PushBuffer
                // rejects all data.
                Gst.Application.Init();
            }
            catch
            { 
                MessageBox.Show("Necessary Gstreamer libraries are missing. Please install gstreamer runtime.", "Video Player plugin");
                return;
            }
           
            WindowHandle = renderSurfaceHandle;

            try
            {
                // The launch string must contain an appsrc named "source"; it is looked up below.
                Pipeline = Gst.Parse.Launch(gstPipeline);
            }
            catch
            {
                MessageBox.Show("Gstreamer pipeline faillure, or missing plugins. Please reinstall gstreamer runtime.", "Video Player plugin");
                return;
            }

            try
            {
                // If this lookup fails, setup still continues and IsInitialized becomes true, but
                // AppSource stays null, so PushBuffer returns false.
                AppSource = new AppSrc(((Gst.Bin)Pipeline).GetByName("source").Handle)
                {
                    Blocksize = 4096
                };
            }
            catch
            {
                MessageBox.Show("Wrong pipeline definition. Missing 'appsrc name=source' as input.", "Video Player plugin");
            }
            var bus = Pipeline.Bus;
            bus.AddSignalWatch();
            bus.Message += Bus_Message;
            // Sync emission runs Bus_SyncMessage on the thread that posts the message, which is
            // what the sink's window-handle request needs.
            bus.EnableSyncMessageEmission();
            bus.SyncMessage += Bus_SyncMessage;

            isInitialized = true;

            Pipeline.SetState(State.Null);
            Pipeline.SetState(State.Ready);
            // Playing is requested only after both handlers are attached, so the sink's
            // window-handle request raised during startup reaches Bus_SyncMessage.
            Pipeline.SetState(State.Playing);
        }

        /// <summary>
        /// Push data into gstreamer pipeline or decoder. 
        /// </summary>
        /// <param name="dataBuffer">Byte array (buffer) to push</param>
        public bool PushBuffer(byte[] dataBuffer)
        {
            if (!isInitialized) return false;
            if (dataBuffer == null) return false;
            if (AppSource == null) return false;
            // An empty array pushes nothing and still returns true.
            if(dataBuffer.Length > 0)
            {
                using (var buffer = new Gst.Buffer(dataBuffer))
                {
                    buffer.Map(out MapInfo info, MapFlags.Write);
                    info.Data = dataBuffer;
                    buffer.Unmap(info);
                    // Any result other than Ok, such as a flushing or stopped pipeline, makes this
                    // return false; the using block disposes the wrapper in both cases.
                    if (AppSource.PushBuffer(buffer) != FlowReturn.Ok)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void Bus_Message(object o, MessageArgs args)
        {
            Gst.Message msg = args.Message;
            switch (msg.Type)
            {
                case MessageType.StreamStatus:
                    msg.ParseStreamStatus(out var tp, out var element);
                    break;
                case MessageType.StateChanged:
                    msg.ParseStateChanged(out var oldState, out var newState, out var pendingState);
                    if (newState == State.Paused)
                    {
                        args.RetVal = false;
                    }
                    break;
                case MessageType.Error:
                    break;
                case MessageType.Info:
                    break;
                case MessageType.Element:
                    break;
            }
            // RetVal ends true for every message, including after the Paused branch.
            args.RetVal = true;
        }

        private void Bus_SyncMessage(object o, SyncMessageArgs args)
        {
            // Only the sink's prepare-window-handle request is handled here. Both steps swallow
            // their exceptions, so a sink without force-aspect-ratio or overlay support keeps
            // playing without those settings.
            if (Gst.Video.Global.IsVideoOverlayPrepareWindowHandleMessage(args.Message) && (args.Message.Src != null))
            {
                try
                {
                    args.Message.Src["force-aspect-ratio"] = true;
                }
                catch (Gst.PropertyNotFoundException){}

                try
                {
                    var overlay = new VideoOverlayAdapter(args.Message.Src.Handle)
                    {
                        WindowHandle = WindowHandle
                    };
                    overlay.HandleEvents(true);
                }
                catch (Exception){}
            }
        }
    }
}
