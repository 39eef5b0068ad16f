// Sets the calling thread's DPI awareness for as long as a form is processed and puts the earlier
// one back on Dispose. Where user32 has no such call (older Windows, Mono) it does nothing.
using System;
using System.Runtime.InteropServices;

namespace iwForms
{
    public sealed class WDpiContextBlock : IDisposable
    {
        private static readonly IntPtr DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = new IntPtr(-2);

        private IntPtr _previous;

        private WDpiContextBlock(IntPtr context)
        {
            try
            {
                _previous = SetThreadDpiAwarenessContext(context);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                _previous = IntPtr.Zero;
            }
        }

        public static WDpiContextBlock CreateInstanceSystemAware() => new WDpiContextBlock(DPI_AWARENESS_CONTEXT_SYSTEM_AWARE);

        public void Dispose()
        {
            if (_previous == IntPtr.Zero)
                return;
            try
            {
                SetThreadDpiAwarenessContext(_previous);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            _previous = IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetThreadDpiAwarenessContext(IntPtr dpiContext);
    }
}
