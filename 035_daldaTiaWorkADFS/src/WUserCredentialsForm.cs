// The user name and password prompt of the browser view when a page asks for Windows sign-in:
// the same prompt as network login (UserCredentialsDialog).
using System;
using System.Security;
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    public class WUserCredentialsForm : IfWUserCredentialsForm
    {
        public static Func<IfWUserCredentialsForm> CreateInstance { get; set; } = () => new WUserCredentialsForm();

        private readonly UserCredentialsDialog dialog = new UserCredentialsDialog { Caption = "Sign in", Message = "Enter your user name and password" };

        public string UserId
        {
            get => dialog.User;
            set => dialog.User = value;
        }

        public SecureString Password => dialog.Password;

        public DialogResult ShowForm()
        {
            return dialog.ShowDialog();
        }

        public string PasswordToString()
        {
            return dialog.PasswordToString();
        }

        public void Dispose()
        {
            dialog.Dispose();
        }
    }
}
