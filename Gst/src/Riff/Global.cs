/*
 * Exposes GStreamer's native RIFF helper functions to managed code as static methods, each a thin
 * wrapper over one Cdecl P/Invoke into libgstriff. Every wrapper turns its managed arguments into
 * raw handles, sending IntPtr.Zero for any null argument, and calls the native function once. The
 * three caps factories wrap a non-zero returned pointer in a Gst.Caps object and give null for a
 * zero pointer. The parse and read wrappers hand the native result back as a bool or a FlowReturn.
 * The wrappers share no state, so they can be called in any order.
 */
using System;
using System.Runtime.InteropServices;
using static GLib.AbiStructExtension;

#pragma warning disable CS1591

namespace Gst.Riff {

	public class Global {

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr gst_riff_create_audio_template_caps();

		/// <summary>
		/// Builds audio template caps natively; a zero pointer becomes null, and the true argument
		/// to GetOpaque marks the wrapper as owning the returned handle. The IAVS and video
		/// factories below follow the same steps.
		/// </summary>
		public static new Gst.Caps RiffCreateAudioTemplateCaps()
		{
			IntPtr raw_ret = gst_riff_create_audio_template_caps();
			Gst.Caps ret = raw_ret == IntPtr.Zero ? null : (Gst.Caps) GLib.Opaque.GetOpaque (raw_ret, typeof (Gst.Caps), true);
			return ret;
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr gst_riff_create_iavs_template_caps();

		public static new Gst.Caps RiffCreateIavsTemplateCaps()
		{
			IntPtr raw_ret = gst_riff_create_iavs_template_caps();
			Gst.Caps ret = raw_ret == IntPtr.Zero ? null : (Gst.Caps) GLib.Opaque.GetOpaque (raw_ret, typeof (Gst.Caps), true);
			return ret;
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr gst_riff_create_video_template_caps();

		public static new Gst.Caps RiffCreateVideoTemplateCaps()
		{
			IntPtr raw_ret = gst_riff_create_video_template_caps();
			Gst.Caps ret = raw_ret == IntPtr.Zero ? null : (Gst.Caps) GLib.Opaque.GetOpaque (raw_ret, typeof (Gst.Caps), true);
			return ret;
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern bool gst_riff_parse_chunk(IntPtr element, IntPtr buf, uint offset, uint fourcc, IntPtr chunk_data);

		/// <summary>
		/// Passes the offset and fourcc through unchanged. The extern's bool result is marshalled
		/// by default from a 4-byte integer, so any non-zero native value reads as true.
		/// </summary>
		public static new bool RiffParseChunk(Gst.Element element, Gst.Buffer buf, uint offset, uint fourcc, Gst.Buffer chunk_data)
		{
			bool raw_ret = gst_riff_parse_chunk(element == null ? IntPtr.Zero : ((element == null) ? IntPtr.Zero : ((Gst.Element)element).Handle), buf == null ? IntPtr.Zero : buf.Handle, offset, fourcc, chunk_data == null ? IntPtr.Zero : chunk_data.Handle);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern bool gst_riff_parse_file_header(IntPtr element, IntPtr buf, uint doctype);

		public static new bool RiffParseFileHeader(Gst.Element element, Gst.Buffer buf, uint doctype)
		{
			bool raw_ret = gst_riff_parse_file_header(element == null ? IntPtr.Zero : ((element == null) ? IntPtr.Zero : ((Gst.Element)element).Handle), buf == null ? IntPtr.Zero : buf.Handle, doctype);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void gst_riff_parse_info(IntPtr element, IntPtr buf, IntPtr taglist);

		/// <summary>
		/// Has no return value, so the caller learns nothing about success from this call itself.
		/// </summary>
		public static new void RiffParseInfo(Gst.Element element, Gst.Buffer buf, Gst.TagList taglist)
		{
			gst_riff_parse_info(element == null ? IntPtr.Zero : ((element == null) ? IntPtr.Zero : ((Gst.Element)element).Handle), buf == null ? IntPtr.Zero : buf.Handle, taglist == null ? IntPtr.Zero : taglist.Handle);
		}

		[DllImport ("libgstriff-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern int gst_riff_read_chunk(IntPtr element, IntPtr pad, ulong offset, uint tag, IntPtr chunk_data);

		/// <summary>
		/// Casts the native int straight to FlowReturn with no range check, so a code outside the
		/// enum's named values passes through as an unnamed value.
		/// </summary>
		public static new Gst.FlowReturn RiffReadChunk(Gst.Element element, Gst.Pad pad, ulong offset, uint tag, Gst.Buffer chunk_data)
		{
			int raw_ret = gst_riff_read_chunk(element == null ? IntPtr.Zero : ((element == null) ? IntPtr.Zero : ((Gst.Element)element).Handle), pad == null ? IntPtr.Zero : ((pad == null) ? IntPtr.Zero : ((Gst.Pad)pad).Handle), offset, tag, chunk_data == null ? IntPtr.Zero : chunk_data.Handle);
			Gst.FlowReturn ret = (Gst.FlowReturn) raw_ret;
			return ret;
		}

	}
}
