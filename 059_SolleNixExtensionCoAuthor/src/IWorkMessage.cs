// The co-authoring messages to the user, shown through IWorkMessageBox.
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public static class IWorkMessage
    {
        /// <summary>An error; a detail, when given, goes on a line of its own below it.</summary>
        public static void ShowError(string message, string caption, string detail = "")
        {
            IWorkLogger.Debug("error shown: {0} {1}", message, detail);
            IWorkMessageBox.Show(string.IsNullOrEmpty(detail) ? message : message + "\n\n" + detail, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowQuestion(string message, string caption, MessageBoxButtons buttons = MessageBoxButtons.YesNo)
        {
            return IWorkMessageBox.Show(message, caption, buttons, MessageBoxIcon.Question);
        }
    }
}
