// Stand-in for Google Play Games native wrappers (GooglePlayGames.Native): plain classes, no native library behind them.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        readonly HandleRef self;
        bool disposed;

        public BaseReferenceHolder(IntPtr pointer)
        {
            self = new HandleRef(this, pointer);
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        protected HandleRef SelfPtr()
        {
            if (disposed) throw new ObjectDisposedException(GetType().Name);
            return self;
        }

        public void Dispose()
        {
            if (disposed) return;
            CallDispose(self);
            disposed = true;
        }
    }

    public class NativeVideoCapabilities
    {
        NativeVideoCapabilities(IntPtr pointer)
        {
            Pointer = pointer;
        }

        internal IntPtr Pointer { get; private set; }

        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            return pointer == IntPtr.Zero ? null : new NativeVideoCapabilities(pointer);
        }
    }
}

namespace GooglePlayGames.Native.Cwrapper
{
    public class CommonErrorStatus
    {
        public enum ResponseStatus { ERROR_INTERNAL = -2 }
    }

    public static class VideoManager
    {
        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self) { }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            // This stub reports ERROR_INTERNAL for every call and a zero capabilities pointer, so
            // FromPointer gives null, whereas the native library answers with the device's actual
            // capture status and capabilities.
            return CommonErrorStatus.ResponseStatus.ERROR_INTERNAL;
        }

        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            return IntPtr.Zero;
        }
    }
}
