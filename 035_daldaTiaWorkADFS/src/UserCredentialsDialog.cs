// The credentials prompt of network login. On Windows it is the system credential dialog (CredUI,
// with the flags below); that isn't here, so this is a plain WinForms stand-in of the members
// IfUserCredentialsDialog names: user name, password and the message above them.
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    [Flags]
    public enum UserCredentialsDialogFlags
    {
        Default = 0x0,
        IncorrectPassword = 0x1,
        DoNotPersist = 0x2,
        RequestAdministrator = 0x4,
        ExcludeCertificates = 0x8,
        RequireCertificate = 0x10,
        ShowSaveCheckbox = 0x40,
        AlwaysShowUI = 0x80,
        RequireSmartCard = 0x100,
        PasswordOnlyOk = 0x200,
        ValidateUsername = 0x400,
        CompleteUserName = 0x800,
        Persist = 0x1000,
        ServerCredential = 0x4000,
        ExpectConfirmation = 0x20000,
        GenericCredentials = 0x40000,
        UsernameTargetCredentials = 0x80000,
        KeepUsername = 0x100000,
    }

    public class UserCredentialsDialog : IfUserCredentialsDialog
    {
        /// <summary>Makes the dialog; settable so a caller's tests can answer it.</summary>
        public static Func<IfUserCredentialsDialog> CreateInstance { get; set; } = () => new UserCredentialsDialog();

        public string User { get; set; }
        public SecureString Password { get; set; }
        public string Domain { get; set; }
        public string Target { get; set; }
        public string Message { get; set; }
        public string Caption { get; set; }
        public Image Banner { get; set; }
        public bool SaveChecked { get; set; }
        public UserCredentialsDialogFlags Flags { get; set; }

        /// <summary>
        /// The form shown by ShowDialog, while it is shown.
        /// </summary>
        internal Form Form { get; private set; }

        public DialogResult ShowDialog()
        {
            using (var form = new Form { Text = Caption ?? Target, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(360, 170), MinimizeBox = false, MaximizeBox = false })
            {
                var message = new Label { Name = "message", Text = Message ?? string.Empty, Bounds = new Rectangle(12, 10, 336, 40), ForeColor = Flags.HasFlag(UserCredentialsDialogFlags.IncorrectPassword) ? Color.DarkRed : SystemColors.ControlText };
                var user = new TextBox { Name = "user", Text = User ?? string.Empty, Bounds = new Rectangle(110, 56, 238, 22), ReadOnly = Flags.HasFlag(UserCredentialsDialogFlags.KeepUsername) };
                var password = new TextBox { Name = "password", UseSystemPasswordChar = true, Bounds = new Rectangle(110, 86, 238, 22) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 130, 75, 26) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(273, 130, 75, 26) };
                form.Controls.AddRange(new Control[] { message, new Label { Text = "User name:", Bounds = new Rectangle(12, 59, 95, 20) }, user,
                    new Label { Text = "Password:", Bounds = new Rectangle(12, 89, 95, 20) }, password, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                Form = form;
                var result = form.ShowDialog();
                Form = null;
                if (result == DialogResult.OK)
                {
                    User = user.Text;
                    Password = new SecureString();
                    foreach (char c in password.Text)
                        Password.AppendChar(c);
                }
                return result;
            }
        }

        public string PasswordToString()
        {
            if (Password == null)
                return null;
            IntPtr p = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(Password);
            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(p);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(p);
            }
        }

        public void Dispose()
        {
            Password?.Dispose();
        }
    }
}
