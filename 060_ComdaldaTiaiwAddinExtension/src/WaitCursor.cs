using System.Windows.Forms;

namespace daldaTia.Utilities
{
    /// <summary>The wait cursor shown while a command works in the background.</summary>
    public static class Utilities
    {
        public static void ShowWaitCursor() => Cursor.Current = Cursors.WaitCursor;

        public static void HideWaitCursor() => Cursor.Current = Cursors.Default;
    }
}
