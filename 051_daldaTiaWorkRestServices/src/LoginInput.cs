using System.Diagnostics.CodeAnalysis;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Options for a single sign-in call.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class LoginInput
    {
        public string HostUrl
        {
            get;
            set;
        }

        public LOGINTYPE LoginType
        {
            get;
            set;
        }

        public string RegisteredExtensionID
        {
            get;
            set;
        }

        /// <summary>
        /// When true, SilentExecute is used and no prompt is shown.
        /// </summary>
        public bool SilentLogin
        {
            get;
            set;
        }

        /// <summary>
        /// The name iClientV2 sets for a silent sign-in; the same value as SilentLogin.
        /// </summary>
        public bool SilentAuth
        {
            get { return SilentLogin; }
            set { SilentLogin = value; }
        }
    }
}
