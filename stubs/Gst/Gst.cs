// Stand-in for the GStreamer C# bindings (no build of them runs under Mono here): only the
// members that VideoPlugin.VideoStream.GstDecoder calls, over Debian's GStreamer through
// P/Invoke and GLibSharp. Offsets assume a 64-bit process.
using System;
using System.Runtime.InteropServices;

namespace Gst
{
    public enum State { VoidPending = 0, Null = 1, Ready = 2, Paused = 3, Playing = 4 }
    public enum StateChangeReturn { Failure = 0, Success = 1, Async = 2, NoPreroll = 3 }
    public enum FlowReturn { Ok = 0, NotLinked = -1, Flushing = -2, Eos = -3, NotNegotiated = -4, Error = -5, NotSupported = -6 }
    [Flags] public enum MapFlags { Read = 1, Write = 2 }
    /// <summary>
    /// Only these message types are named here, where the full bindings name every GStreamer
    /// message type; any other type read from a message prints as a plain number.
    /// </summary>
    [Flags] public enum MessageType : uint { Unknown = 0, Eos = 1, Error = 2, Warning = 4, Info = 8, StateChanged = 64, StreamStatus = 8192, Element = 32768 }
    public enum StreamStatusType { Create = 0, Enter = 1, Leave = 2, Destroy = 3, Start = 8, Pause = 9, Stop = 10 }

    static class Native
    {
        public const string Lib = "libgstreamer-1.0.so.0";
        [DllImport(Lib)] public static extern void gst_init(IntPtr argc, IntPtr argv);
        [DllImport(Lib)] public static extern IntPtr gst_object_get_type();
        [DllImport(Lib)] public static extern IntPtr gst_element_get_type();
        [DllImport(Lib)] public static extern IntPtr gst_bin_get_type();
        [DllImport(Lib)] public static extern IntPtr gst_bus_get_type();
        [DllImport(Lib)] public static extern IntPtr gst_message_get_type();
        [DllImport(Lib)] public static extern IntPtr gst_parse_launch(string description, out IntPtr error);
        [DllImport(Lib)] public static extern IntPtr gst_object_ref_sink(IntPtr gstObject);
        [DllImport(Lib)] public static extern IntPtr gst_element_get_bus(IntPtr element);
        [DllImport(Lib)] public static extern StateChangeReturn gst_element_set_state(IntPtr element, State state);
        [DllImport(Lib)] public static extern IntPtr gst_bin_get_by_name(IntPtr bin, string name);
        [DllImport(Lib)] public static extern void gst_bus_add_signal_watch(IntPtr bus);
        [DllImport(Lib)] public static extern void gst_bus_enable_sync_message_emission(IntPtr bus);
        [DllImport(Lib)] public static extern void gst_message_parse_stream_status(IntPtr message, out StreamStatusType type, out IntPtr owner);
        [DllImport(Lib)] public static extern void gst_message_parse_state_changed(IntPtr message, out State oldState, out State newState, out State pending);
        [DllImport(Lib)] public static extern IntPtr gst_buffer_new_allocate(IntPtr allocator, UIntPtr size, IntPtr parameters);
        [DllImport(Lib)] public static extern UIntPtr gst_buffer_fill(IntPtr buffer, UIntPtr offset, byte[] src, UIntPtr size);
        [DllImport(Lib)] public static extern bool gst_buffer_map(IntPtr buffer, out MapInfo info, MapFlags flags);
        [DllImport(Lib)] public static extern void gst_buffer_unmap(IntPtr buffer, ref MapInfo info);
        [DllImport(Lib)] public static extern IntPtr gst_mini_object_ref(IntPtr miniObject);
        [DllImport(Lib)] public static extern void gst_mini_object_unref(IntPtr miniObject);
        [DllImport("libgobject-2.0.so.0")] public static extern IntPtr g_object_class_find_property(IntPtr objectClass, string name);
    }

    public static class Application
    {
        public static void Init()
        {
            Native.gst_init(IntPtr.Zero, IntPtr.Zero);
            // Only these five GStreamer types are mapped to wrapper classes, where the full
            // bindings' Init registers all of their wrappers, so GLibSharp builds objects of any
            // other type, such as an appsrc, without their own wrapper class here.
            GLib.GType.Register(new GLib.GType(Native.gst_object_get_type()), typeof(Object));
            GLib.GType.Register(new GLib.GType(Native.gst_element_get_type()), typeof(Element));
            GLib.GType.Register(new GLib.GType(Native.gst_bin_get_type()), typeof(Bin));
            GLib.GType.Register(new GLib.GType(Native.gst_bus_get_type()), typeof(Bus));
            GLib.GType.Register(new GLib.GType(Native.gst_message_get_type()), typeof(Message));
        }
    }

    public static class Parse
    {
        public static Element Launch(string pipelineDescription)
        {
            IntPtr error;
            IntPtr raw = Native.gst_parse_launch(pipelineDescription, out error);
            if (error != IntPtr.Zero) throw new GLib.GException(error);
            // The pipeline comes with a floating reference: sink it so the wrapper owns it.
            Native.gst_object_ref_sink(raw);
            return GLib.Object.GetObject(raw, true) as Element;
        }
    }

    public class PropertyNotFoundException : Exception
    {
    }

    public class Object : GLib.Object
    {
        public Object(IntPtr raw) : base(raw) { }

        /// <summary>
        /// This stub has only the setter, while the full bindings' indexer also reads a property
        /// and throws PropertyNotFoundException there too.
        /// </summary>
        public object this[string property]
        {
            set
            {
                // The first field of a GObject instance is its class pointer.
                if (Native.g_object_class_find_property(Marshal.ReadIntPtr(Handle), property) == IntPtr.Zero)
                    throw new PropertyNotFoundException();
                SetProperty(property, new GLib.Value(value));
            }
        }
    }

    public class Element : Object
    {
        public Element(IntPtr raw) : base(raw) { }

        public Bus Bus
        {
            get { return GLib.Object.GetObject(Native.gst_element_get_bus(Handle), true) as Bus; }
        }

        public StateChangeReturn SetState(State state)
        {
            return Native.gst_element_set_state(Handle, state);
        }
    }

    public class Bin : Element
    {
        public Bin(IntPtr raw) : base(raw) { }

        public Element GetByName(string name)
        {
            IntPtr raw = Native.gst_bin_get_by_name(Handle, name);
            return raw == IntPtr.Zero ? null : GLib.Object.GetObject(raw, true) as Element;
        }
    }

    public delegate void MessageHandler(object o, MessageArgs args);
    public delegate void SyncMessageHandler(object o, SyncMessageArgs args);

    public class MessageArgs : GLib.SignalArgs
    {
        public Message Message { get { return (Message)Args[0]; } }
    }

    public class SyncMessageArgs : GLib.SignalArgs
    {
        public Message Message { get { return (Message)Args[0]; } }
    }

    public class Bus : Object
    {
        public Bus(IntPtr raw) : base(raw) { }

        public void AddSignalWatch()
        {
            Native.gst_bus_add_signal_watch(Handle);
        }

        public void EnableSyncMessageEmission()
        {
            Native.gst_bus_enable_sync_message_emission(Handle);
        }

        public event MessageHandler Message
        {
            add { AddSignalHandler("message", value, typeof(MessageArgs)); }
            remove { RemoveSignalHandler("message", value); }
        }

        public event SyncMessageHandler SyncMessage
        {
            add { AddSignalHandler("sync-message", value, typeof(SyncMessageArgs)); }
            remove { RemoveSignalHandler("sync-message", value); }
        }
    }

    public class Message : GLib.Opaque
    {
        // GstMessage fields after the 64-byte GstMiniObject: type, timestamp, src.
        const int TYPE_OFFSET = 64;
        const int SRC_OFFSET = 80;

        public Message(IntPtr raw) : base(raw) { }

        public MessageType Type
        {
            get { return (MessageType)Marshal.ReadInt32(Handle, TYPE_OFFSET); }
        }

        public Object Src
        {
            get { return GLib.Object.GetObject(Marshal.ReadIntPtr(Handle, SRC_OFFSET)) as Object; }
        }

        public void ParseStreamStatus(out StreamStatusType type, out Element owner)
        {
            IntPtr rawOwner;
            Native.gst_message_parse_stream_status(Handle, out type, out rawOwner);
            owner = GLib.Object.GetObject(rawOwner) as Element;
        }

        public void ParseStateChanged(out State oldState, out State newState, out State pendingState)
        {
            Native.gst_message_parse_state_changed(Handle, out oldState, out newState, out pendingState);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MapInfo
    {
        IntPtr memory;
        MapFlags flags;
        IntPtr data;
        UIntPtr size;
        UIntPtr maxsize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        IntPtr[] userDataAndReserved;

        /// <summary>
        /// Copies as many of the given bytes into the mapping as it holds.
        /// </summary>
        public byte[] Data
        {
            set
            {
                Marshal.Copy(value, 0, data, Math.Min(value.Length, (int)size));
            }
        }
    }

    public class Buffer : IDisposable
    {
        public IntPtr Handle { get; private set; }

        public Buffer(byte[] data)
        {
            Handle = Native.gst_buffer_new_allocate(IntPtr.Zero, (UIntPtr)data.Length, IntPtr.Zero);
            Native.gst_buffer_fill(Handle, UIntPtr.Zero, data, (UIntPtr)data.Length);
        }

        public bool Map(out MapInfo info, MapFlags flags)
        {
            return Native.gst_buffer_map(Handle, out info, flags);
        }

        public void Unmap(MapInfo info)
        {
            Native.gst_buffer_unmap(Handle, ref info);
        }

        public void Dispose()
        {
            if (Handle == IntPtr.Zero) return;
            Native.gst_mini_object_unref(Handle);
            Handle = IntPtr.Zero;
        }
    }
}

namespace Gst.App
{
    public class AppSrc : Element
    {
        [DllImport("libgstapp-1.0.so.0")] static extern FlowReturn gst_app_src_push_buffer(IntPtr appsrc, IntPtr buffer);

        public AppSrc(IntPtr raw) : base(raw) { }

        public uint Blocksize
        {
            set { SetProperty("blocksize", new GLib.Value(value)); }
        }

        public FlowReturn PushBuffer(Buffer buffer)
        {
            // The push takes its own reference; the caller's Buffer keeps one to dispose.
            return gst_app_src_push_buffer(Handle, Native.gst_mini_object_ref(buffer.Handle));
        }
    }
}

namespace Gst.Video
{
    public static class Global
    {
        [DllImport("libgstvideo-1.0.so.0")] static extern bool gst_is_video_overlay_prepare_window_handle_message(IntPtr message);

        public static bool IsVideoOverlayPrepareWindowHandleMessage(Message message)
        {
            return gst_is_video_overlay_prepare_window_handle_message(message.Handle);
        }
    }

    public class VideoOverlayAdapter
    {
        [DllImport("libgstvideo-1.0.so.0")] static extern void gst_video_overlay_set_window_handle(IntPtr overlay, IntPtr handle);
        [DllImport("libgstvideo-1.0.so.0")] static extern void gst_video_overlay_handle_events(IntPtr overlay, bool handleEvents);

        readonly IntPtr overlay;

        public VideoOverlayAdapter(IntPtr raw)
        {
            overlay = raw;
        }

        public IntPtr WindowHandle
        {
            set { gst_video_overlay_set_window_handle(overlay, value); }
        }

        public void HandleEvents(bool handleEvents)
        {
            gst_video_overlay_handle_events(overlay, handleEvents);
        }
    }
}
