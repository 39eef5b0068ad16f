using System.Windows.Forms;

namespace jalvoTra
{
    /// <summary>
    /// Message box of the repair/cleanup tools.
    /// </summary>
    public static class WMessageBoxEx
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
