/*
 * Describes a disposable form that collects a user id and a SecureString password.
 */
using System;
using System.Security;
using System.Windows.Forms;

namespace daldaTia.Work.ADFS
{
    public interface IfWUserCredentialsForm: IDisposable
    {
        string UserId
        {
            set;
            get;
        }

        /// <summary>
        /// Has only a getter, so callers cannot set the password through this interface.
        /// </summary>
        SecureString Password
        {
            get;
        }

        DialogResult ShowForm();
        String PasswordToString();
    }
}
