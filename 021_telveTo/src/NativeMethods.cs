/*
 * Declares user32 imports that find a top-level window by class name or title, then send that
 * window a message, such as WM_CLOSE.
 */
using System.Runtime.InteropServices;

namespace telveTo
{
    internal sealed class NativeMethods
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern System.IntPtr SendMessage(System.IntPtr hWnd, uint Msg, System.IntPtr wParam, System.IntPtr lParam);

        /// <summary>
        /// The private constructor stops anyone creating an instance, so the class only holds
        /// static imports.
        /// </summary>
        private NativeMethods()
        {
        }
    }
}
