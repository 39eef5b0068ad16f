using System;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn
{
    /// <summary>A host window given by its handle, as the owner of a dialog.</summary>
    public class Win32Window : IWin32Window
    {
        public Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
