// The wait cursor the co-authoring commands show while they work; ShowAsync also names the step.
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorWaitCursor
    {
        public static bool Active { get; private set; }

        /// <summary>The step shown last.</summary>
        public static string Message { get; private set; }

        public static void ShowCursor()
        {
            Active = true;
            Cursor.Current = Cursors.WaitCursor;
        }

        public static void ShowAsync(string message)
        {
            Message = message;
            IWorkLogger.Debug("progress: {0}", message);
            ShowCursor();
        }

        public static void Hide()
        {
            Active = false;
            Cursor.Current = Cursors.Default;
        }
    }
}
