/*
 * Wraps a Screen and exposes its full bounds and its working area, which excludes taskbars and
 * docked windows.
 */
using System.Windows.Forms;
using System.Drawing;

namespace daldaTia.Utilities
{
    public interface IfIWorkScreen
    {
        Screen Object { get; }
        Rectangle Bounds { get; }
        Rectangle WorkingArea { get; }
    }
}
