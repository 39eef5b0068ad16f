/*
 * Adapts an IiClientV2 to IWRestConnector. Nearly every property reads or writes straight through
 * to the wrapped client, so the client holds the state. The constructor hooks the client's
 * Authenticated event and re-raises it from the connector. AutoLogin, Initialize, Logout and
 * RefreshToken share one per-instance lock so they cannot overlap on the same connector, while
 * property access and TokenExpired run unlocked. A static, replaceable CreateInstance delegate
 * builds connectors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;


namespace daldaTia.Work.RestServices
{
	/// <summary>
	/// REST connector wrapping an IiClientV2 object
	/// </summary>
	public class WRestV2ClientConnector : IWRestConnector
	{
		private IiClientV2 iClient { get; set; }
        /// <summary>
        /// Separate connectors wrapping the same client hold separate locks, so their calls are not
        /// serialized against each other.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Construct with iClientV2
        /// </summary>
        public WRestV2ClientConnector(IiClientV2 o)
		{
			// A null client throws ArgumentNullException for parameter "o" before the event is
			// hooked.
			iClient = o ?? throw new System.ArgumentNullException("o", "null IiClientV2 object");
			// Add Event handler authenticated
			iClient.Authenticated += IClient_Authenticated;
		}

        private void IClient_Authenticated(object sender, System.EventArgs e)
        {
			// The sender becomes this connector and the event args pass through unchanged; with no
			// subscribers nothing happens.
			if (Authenticated != null) Authenticated(this, e);
        }

        #region Property

        public string ServerUrl
		{
			get { return iClient.ServerUrl; }
			set { iClient.ServerUrl = value; }
		}

        public string RestUrl
		{
			get { return iClient.RestUrl; }
			set { iClient.RestUrl = value; }
		}

        public string RestHostUrl
		{
			get { return iClient.RestHostUrl; }
		}

		public string CustomerRestEndPoint
		{
			get { return iClient.CustomerRestEndPoint; }
			set { iClient.CustomerRestEndPoint = value; }
		}

		public object Token
		{
			get { return iClient.Token; }
			set { iClient.Token = value; }
		}

		public string ExtensionID
		{
			get { return iClient.ExtensionID; }
			set { iClient.ExtensionID = value; }
		}

		public int LastHttpStatusCode
		{
			get
			{
                return iClient.LastHttpStatusCode;
			}
		}

		public string UserID
		{
			get { return iClient.UserID; }
		}
		
		public string CustomerID
		{
			get { return iClient.CustomerID; }
			set { iClient.CustomerID = value; }
		}

		public IWUser LoginUser
		{
			get { return iClient.LoginUser; }
			set { iClient.LoginUser = value; }
		}

		public string Domain
		{
			get { return iClient.Domain; }
		}

		public IWEnumLoginType LoginType
		{
			get { return iClient.LoginType; }
			set { iClient.LoginType = value; }
		}

		public string[] Databases
		{
			get { return iClient.Databases; }
		}

		public string[] FarDatabases
		{
			get { return iClient.FarDatabases; }
		}

		public int LastErrorCode
		{
			get
			{
				return iClient.LastErrorCode;
			}
		}

		public string LastError
		{
			get 
			{
				return iClient.LastError;
			}
		}

		public Exception LastException 
		{ 
			get 
			{
				return iClient.LastException;
			}
		}

		public DateTime TokenExpires
		{
			get { return iClient.TokenExpires; }
			set { iClient.TokenExpires = value; }
		}

		public Version RestAPIVersion
		{
			get { return iClient.RestAPIVersion; }
		}

        /// <summary>
        /// Stored only on the connector, never passed to the client, and not read anywhere in this
        /// class.
        /// </summary>
        public bool ReloginDisallowed { get; set; }
        #endregion Property

        #region Method

        public int AutoLogin(bool bSilentLogin = false)
        {
			int ret = -1;
			lock (_lock)
            {
				// The -1 default is always either overwritten by the client's result or bypassed
				// by an exception, which propagates with the lock released.
				ret = iClient.AutoLogin(bSilentLogin);
            }
			return ret;
        }

        public int Initialize(string serverUrl)
        {
			int ret = -1;
			lock (_lock)
            {
				// The single URL fills the client's first two arguments and the last two are null,
				// so callers cannot give the client different values for them.
				ret = iClient.Initialize(serverUrl, serverUrl, null, null);
            }
			return ret;
        }
        public void Logout()
        {
			lock (_lock)
            {
				iClient.Logout();
            }
        }

        public void RefreshToken()
        {
			lock (_lock)
            {
				iClient.RefreshToken();
            }
        }

        public bool TokenExpired()
        {
            // Not taken under the lock, so it can run while RefreshToken is in progress on another
            // thread.
            return iClient.TokenExpired();
        }

		public string RestApiJsonData
        {
			get
            {
				return iClient.RestApiJsonData;
            }
        }

		#endregion Method

		#region Event

		public event EventHandler Authenticated;
        #endregion Event

        /// <summary>
        /// Assigning another delegate changes what every caller of CreateInstance receives; the
        /// default wraps the given client, so a null client throws.
        /// </summary>
        public static Func<IiClientV2, IWRestConnector> CreateInstance { get; set; } = (iClientV2) =>
        {
            return new WRestV2ClientConnector(iClientV2);
        };
		
	}// WRestV2ClientConnector
}
