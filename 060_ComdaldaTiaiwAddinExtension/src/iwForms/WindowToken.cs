// A window handle handed to WinForms as an owner (IWin32Window), e.g. the host's active window.
using System;
using System.Windows.Forms;

namespace iwForms
{
    public class WindowToken : IWin32Window
    {
        public WindowToken(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
