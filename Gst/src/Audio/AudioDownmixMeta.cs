/*
 * Mirrors a native audio downmix metadata record as a struct that is copied out of unmanaged
 * memory by pointer and compared field by field. Info asks the native audio library for the
 * metadata registration on each read.
 */
namespace Gst.Audio {
	using System;
	using System.Runtime.InteropServices;
	using GLib;

	public struct AudioDownmixMeta : IEquatable<AudioDownmixMeta> {

		public Meta Meta;
		public AudioChannelPosition FromPosition;
		public AudioChannelPosition ToPosition;
		public int FromChannels;
		public int ToChannels;
		public float Matrix;

		[DllImport ("libgstaudio-1.0-0.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr gst_audio_downmix_meta_get_info ();

		public static MetaInfo Info {
			get  {
				// Each read calls into the native library again and wraps the returned pointer
				// through MetaInfo.New.
				IntPtr raw_ret = gst_audio_downmix_meta_get_info();
				MetaInfo ret = Gst.MetaInfo.New (raw_ret);
				return ret;
			}
		}

		static GLib.GType GType {
			get {
				return GLib.GType.Pointer;
			}
		}

		public static AudioDownmixMeta New (IntPtr raw)
		{
			// A null pointer returns the all-default Zero instance instead of reading memory.
			if (raw == IntPtr.Zero)
				return AudioDownmixMeta.Zero;

			// The copy fills fields in declaration order, so their order must match the native
			// layout.
			return (AudioDownmixMeta) Marshal.PtrToStructure (raw, typeof (AudioDownmixMeta));
		}

		public bool Equals (AudioDownmixMeta other)
		{
			return Meta.Equals (other.Meta) && FromPosition.Equals (other.FromPosition) && ToPosition.Equals (other.ToPosition) && FromChannels.Equals (other.FromChannels) && ToChannels.Equals (other.ToChannels) && Matrix.Equals (other.Matrix);
		}

		public override bool Equals (object other)
		{
			if (!(other is AudioDownmixMeta))
				return false;

			return Equals ((AudioDownmixMeta) other);
		}

		public override int GetHashCode ()
		{
			// Combines the same fields Equals compares, so equal values always hash alike.
			return this.GetType ().FullName.GetHashCode () ^ Meta.GetHashCode () ^ FromPosition.GetHashCode () ^ ToPosition.GetHashCode () ^ FromChannels.GetHashCode () ^ ToChannels.GetHashCode () ^ Matrix.GetHashCode ();
		}

		public static AudioDownmixMeta Zero = new AudioDownmixMeta ();
	}
}
