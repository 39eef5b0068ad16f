/*
 * Describes a disposable credentials prompt: callers set the user, domain, target, message,
 * caption, banner and flags, call ShowDialog, then read back the user, password and save choice.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security;

namespace daldaTia.Work.ADFS
{
    public interface IfUserCredentialsDialog : IDisposable
    {
        String User { get; set; }
        SecureString Password { get; set; }
        string Domain { get; set; }
        string Target { get; set; }
        string Message { get; set; }
        string Caption { get; set; }
        Image Banner { get; set; }
        bool SaveChecked { get; set; }
        UserCredentialsDialogFlags Flags { get; set; }

        DialogResult ShowDialog();
        /// <summary>
        /// Returns the SecureString password as an ordinary string.
        /// </summary>
        String PasswordToString();
    }
}
