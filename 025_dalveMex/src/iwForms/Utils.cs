using System.Drawing;

namespace iwForms
{
    /// <summary>Screen helpers of the forms library the tree lists load their images by.</summary>
    public static class Utils
    {
        /// <summary>The screen's DPI (96 at 100%), which callers divide by 96 for the scale.</summary>
        public static int GetScaleFactor()
        {
            using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
            {
                return (int)g.DpiX;
            }
        }
    }
}
