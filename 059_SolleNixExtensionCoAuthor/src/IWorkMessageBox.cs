/*
 * Shows a message box through a static delegate that can be reassigned; by default it calls
 * MessageBox.Show and returns the button the user chose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public static class IWorkMessageBox
    {
        public static Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Show { get; set; } =
            (text, caption, buttons, icon) => MessageBox.Show(text, caption, buttons, icon);
    }
}
