/*
 * Bridges a managed audio clock time callback to a native delegate. A native delegate bound to
 * NativeCallback is created only when a managed delegate is given. PersistUntilCalled pins the
 * wrapper until the callback runs, and GetManagedDelegate recovers the managed delegate from a
 * native one.
 */
namespace Gst.AudioSharp {
    
    using System;
    using System.Runtime.InteropServices;
    
    
    internal class AudioClockGetTimeFuncWrapper {
        
        private GCHandle gch;
        
        internal AudioClockGetTimeFuncNative NativeDelegate;
        
        private Gst.Audio.AudioClockGetTimeFunc @managed;
        
        private bool release_on_call = false;
        
        public AudioClockGetTimeFuncWrapper(Gst.Audio.AudioClockGetTimeFunc @managed) {
            this.@managed = @managed;
            if ((@managed != null)) {
                this.NativeDelegate = new AudioClockGetTimeFuncNative(this.NativeCallback);
            }
        }
        
        public ulong NativeCallback(IntPtr clock, IntPtr user_data) {
            try {
                // The clock pointer is mapped to its managed object, and the delegate receives
                // null if that object is not a Gst.Clock.
                ulong __ret = this.@managed(GLib.Object.GetObject (clock) as Gst.Clock);
                if (release_on_call)
                    gch.Free();
                return __ret;
            } catch (Exception e) {
                GLib.ExceptionManager.RaiseUnhandledException(e, true);
                throw e;
            }
        }
        
        public void PersistUntilCalled()
        {
            release_on_call = true;
            // The handle keeps this wrapper, and with it NativeDelegate, from being collected
            // while native code holds only the function pointer.
            gch = GCHandle.Alloc (this);
        }
        
        public static Gst.Audio.AudioClockGetTimeFunc GetManagedDelegate(AudioClockGetTimeFuncNative native) {
            if ((native == null)) {
                return null;
            }
            // Target is the wrapper because NativeDelegate is bound to its instance method.
            AudioClockGetTimeFuncWrapper wrapper = ((AudioClockGetTimeFuncWrapper)(native.Target));
            if ((wrapper == null)) {
                return null;
            }
            return wrapper.@managed;
        }
    }
}
