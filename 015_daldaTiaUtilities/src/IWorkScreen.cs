/*
 * Wraps a Windows Forms Screen to expose its full bounds and its working area, which leaves out
 * taskbars and docked windows. FromHandle wraps the display that holds the largest part of the
 * window for a handle; a null result from the runtime gives null.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkScreen : IfIWorkScreen
    {
        private System.Windows.Forms.Screen Screen { get; set; }

        public IWorkScreen( System.Windows.Forms.Screen o )
        {
            this.Screen = o;
        }

        public System.Windows.Forms.Screen Object
        {
            get
            {
                return this.Screen;
            }
        }

        public System.Drawing.Rectangle Bounds => Screen.Bounds;

        public Rectangle WorkingArea => Screen.WorkingArea;

        public static System.Func<IntPtr, IfIWorkScreen> FromHandle { get; set; } = ( handle ) =>
        {
             System.Windows.Forms.Screen s = System.Windows.Forms.Screen.FromHandle( handle );
             return s != null ? new IWorkScreen( s ) : ( IfIWorkScreen ) null;
        };
    }
}
