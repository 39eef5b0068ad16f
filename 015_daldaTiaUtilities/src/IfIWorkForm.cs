/*
 * Wraps a Windows Forms Form, exposing its window handle, its modality and its topmost flag.
 */
using System;
using System.Windows.Forms;

namespace daldaTia.Utilities
{
    public interface IfIWorkForm
    {
        Form Object { get; }
        bool Modal { get; }
        IntPtr Handle { get; }
        bool TopMost { get; set; }
    }
}
