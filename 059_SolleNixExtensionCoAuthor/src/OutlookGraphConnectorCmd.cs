/*
 * Connects a COM-visible command to Microsoft Graph through an MSAL-based provider and hands out
 * the resulting access token. Connect picks the Graph base URL and Azure cloud from configuration
 * flags. It reads the client ID, redirect URL and tenant through replaceable static delegates,
 * which check configuration options first and the local-machine registry second. Authenticate then
 * builds a new GraphServiceClient or reuses the existing one. The shared state is whether
 * GraphClient is non-null: AuthRequired, ConnectEx and GetAuthToken all read it, and any exception
 * during authentication sets it back to null.
 */
using daldaTia.Utilities;
using DaldaTiaComponents.Utilities;
using IWInterfaces;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.UserProfiles;
using System;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SolleNix.Extension.CoAuthor
{
    [ComVisible(true)]
    [Guid("09C4E24E-6BB4-4A93-B8B9-665C24F67824")]
    [ProgId("CalleRel.OutlookGraphConnectorCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class OutlookGraphConnectorCmd : CoAuthorCommandImpl, IOutlookGraphConnector, IfIWorkManagedCommand
    {
        /// <summary>
        /// A non-null value means a client was created after a non-empty token was obtained;
        /// AuthRequired is derived solely from this.
        /// </summary>
        private GraphServiceClient GraphClient
        {
            get;
            set;
        }

        public string ResourceId { get; internal set; }

        /// <summary>
        /// Used only when Authenticate builds a new provider; a reused client keeps the scopes it
        /// was built with.
        /// </summary>
        readonly string[] scopes = new string[] { "User.Read", "User.ReadBasic.All", "Files.ReadWrite.All", "Sites.Read.All" };

        /// <summary>
        /// Static, so a single instance is shared by every command of this type; the constructor's
        /// log call reads it.
        /// </summary>
        private static readonly OneDriveAssemblyResolveRedirect _assemblyResolvedRedirect = new OneDriveAssemblyResolveRedirect();

        public OutlookGraphConnectorCmd()
        {
            IWorkLogger.Debug("OneDriveInspector constructed - {0}", _assemblyResolvedRedirect.ToString());
            Name = "CalleRel.OutlookGraphConnectorCmd";
        }
        /// <summary>
        /// Replaceable factory delegate, so callers can substitute another IOutlookGraphConnector
        /// implementation for this default one.
        /// </summary>
        public static Func<IOutlookGraphConnector> CreateInstance { get; set; } = delegate
        {
            return new OutlookGraphConnectorCmd();
        };
        /// <summary>
        /// Forces a full authenticate pass. It returns true whenever a client exists afterwards,
        /// which includes the reuse path even if that pass got no token.
        /// </summary>
        public bool ConnectEx()
        {
            Connect(true);
            return GraphClient != null;
        }
        public void Connect(bool force = false)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            // Without force, an instance that already has a client does nothing, so settings
            // changed since the first connect are not picked up.
            if (force || AuthRequired)
            {
                // China is checked before US Government, so if both flags are set the China
                // endpoint and cloud are used.
                if (CoAuthorConfigure.UseChinaCloud.Invoke())
                {
                    Authenticate(OutlookClientID.Invoke(), RedirectUrl.Invoke(), "https://microsoftgraph.chinacloudapi.cn/v1.0", Microsoft.Identity.Client.AzureCloudInstance.AzureChina, TenantId.Invoke());
                }
                else if (CoAuthorConfigure.UseUsGovernmentCloud.Invoke())
                {
                    Authenticate(OutlookClientID.Invoke(), RedirectUrl.Invoke(), "https://graph.microsoft.us/v1.0", Microsoft.Identity.Client.AzureCloudInstance.AzureUsGovernment, TenantId.Invoke());
                }
                else
                {
                    Authenticate(OutlookClientID.Invoke(), RedirectUrl.Invoke(), "https://graph.microsoft.com/v1.0", Microsoft.Identity.Client.AzureCloudInstance.AzurePublic, TenantId.Invoke());
                }
            }
        }

        private void Authenticate(string clientId, string redirectUrl, string baseUrl, AzureCloudInstance azureCloudInstance = AzureCloudInstance.None, string tenant = "")
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            MsalAuthenticationProvider authenticationProvider = null;

            try
            {
                // Returning early leaves GraphClient as it was; for a first connect it stays null
                // and AuthRequired stays true.
                if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(redirectUrl))
                {
                    IWorkLogger.Error($"{clientId} clientId or {redirectUrl} redirect URL is empty");
                    return;
                }

                if (GraphClient == null)
                {
                    authenticationProvider = new MsalAuthenticationProvider(clientId, redirectUrl, scopes, azureCloudInstance, tenant);
                    // The provider is built through OneDriveSyncTask before any token request,
                    // because GetAccessToken below runs on the same provider.
                    OneDriveSyncTask.Build.Invoke(authenticationProvider.Build);
                    if (string.IsNullOrEmpty(tenant))
                    {
                        IWorkLogger.Debug("created the auth provider with {0} clientId and {1} redirect URL", clientId, redirectUrl);
                    }
                    else
                    {
                        IWorkLogger.Debug("created the auth provider with {0} clientId, {1} redirect URL and {2} tenant ID", clientId, redirectUrl, tenant);
                    }

                    // The client is created only for a non-empty token; with an empty token
                    // GraphClient stays null, and the next Connect retries from scratch.
                    if (string.IsNullOrEmpty(OneDriveSyncTask.GetAccessToken.Invoke(authenticationProvider.GetAccessToken)) == false)
                    {
                        GraphClient = WGraphServiceClient.CreateInstanceWithBaseUrl(baseUrl, authenticationProvider);
                        IWorkLogger.Debug("got access token and created the graph client with {0} base url", baseUrl);
                    }
                }
                else
                {
                    // On reuse, the clientId, redirectUrl, baseUrl, cloud and tenant passed in are
                    // only logged; the existing provider and base URL are kept.
                    authenticationProvider = GraphClient.AuthenticationProvider as MsalAuthenticationProvider;

                    if (string.IsNullOrEmpty(tenant))
                    {
                        IWorkLogger.Debug("reused the auth provider with {0} clientId and {1} redirect URL", clientId, redirectUrl);
                    }
                    else
                    {
                        IWorkLogger.Debug("reused the auth provider with {0} clientId, {1} redirect URL and {2} tenant ID", clientId, redirectUrl, tenant);
                    }

                    // Resets the provider, then requests a token again; the token is only logged,
                    // and the client is kept even when it is empty.
                    OneDriveSyncTask.Reset.Invoke(authenticationProvider.Reset);
                    if (string.IsNullOrEmpty(OneDriveSyncTask.GetAccessToken.Invoke(authenticationProvider.GetAccessToken)) == false)
                    {
                        IWorkLogger.Debug("got access token and reuse previous graph client with {0} base url", baseUrl);
                    }
                }

                IWorkLogger.Debug("Graph API base url: " + GraphClient?.BaseUrl);
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
                // Clearing the client makes AuthRequired true, so the next Connect builds a fresh
                // provider instead of reusing a broken one.
                GraphClient = null;
            }
        }
        public bool AuthRequired
        {
            get
            {
                bool result = true;

                if (GraphClient != null)
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the "OutlookClientID" value from the "outlook" option section. If that is empty,
        /// it falls back to the same value name under the client registry key. It returns an empty
        /// string if neither source has a value, or whatever had been read when an exception is
        /// logged.
        /// </summary>
        static public Func<string> OutlookClientID { get; set; } = delegate
        {
            string outlookClientID = string.Empty;

            try
            {
                if (IWorkConfigure.Options != null)
                    outlookClientID = IWorkConfigure.Options.GetOptionValue("outlook", "OutlookClientID", string.Empty);
                if (string.IsNullOrEmpty(outlookClientID))
                {
                    // Opened read-only; a missing key yields null and leaves the value empty.
                    using (IfIWorkRegistryKey key = IWorkRegistry.LocalMachine.Invoke().OpenSubKey("software\\daldatia\\work\\10.0\\client", false))
                    {
                        if (key != null)
                        {
                            outlookClientID = key.GetValue("OutlookClientID", string.Empty) as string;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            return outlookClientID;
        };

        /// <summary>
        /// Same lookup order as OutlookClientID, for "OutlookTenantID". An empty result makes
        /// Authenticate log and use no tenant ID.
        /// </summary>
        static public Func<string> TenantId { get; set; } = delegate
        {
            string tenantId = string.Empty;

            try
            {
                if (IWorkConfigure.Options != null)
                    tenantId = IWorkConfigure.Options.GetOptionValue("outlook", "OutlookTenantID", string.Empty);
                if (string.IsNullOrEmpty(tenantId))
                {
                    using (IfIWorkRegistryKey key = IWorkRegistry.LocalMachine.Invoke().OpenSubKey("software\\daldatia\\work\\10.0\\client", false))
                    {
                        if (key != null)
                        {
                            tenantId = key.GetValue("OutlookTenantID", string.Empty) as string;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            return tenantId;
        };

        /// <summary>
        /// Same lookup order as OutlookClientID, for "OutlookRedirectUrl". An empty result makes
        /// Authenticate return without connecting.
        /// </summary>
        static public Func<string> RedirectUrl { get; set; } = delegate
        {
            string redirectUrl = string.Empty;

            try
            {
                if (IWorkConfigure.Options != null)
                    redirectUrl = IWorkConfigure.Options.GetOptionValue("outlook", "OutlookRedirectUrl", string.Empty);
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    using (IfIWorkRegistryKey key = IWorkRegistry.LocalMachine.Invoke().OpenSubKey("software\\daldatia\\work\\10.0\\client", false))
                    {
                        if (key != null)
                        {
                            redirectUrl = key.GetValue("OutlookRedirectUrl", string.Empty) as string;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            return redirectUrl;
        };

        /// <summary>
        /// Replaces trailing '=' padding with its count. For example, "AAB==" loses two characters
        /// and becomes "AAB2", while "AAB" becomes "AAB0".
        /// </summary>
        private static string AddPadding(string sHexMAPIEntryId)
        {
            int iLenMAPIEntry = 0;

            sHexMAPIEntryId.Trim();

            int iLenString = sHexMAPIEntryId.Length;
            // Walks back from the end while the last character is '='. The length check stops an
            // all-'=' input from indexing below zero; "==" gives "2".
            while (iLenString > 0 && sHexMAPIEntryId[iLenString - 1] == '=')     //MS Base64: First, strip '=' padding off string
            {
                sHexMAPIEntryId = sHexMAPIEntryId.Remove(iLenString - 1, 1);
                sHexMAPIEntryId.Trim();
                iLenString--;
                iLenMAPIEntry++;                                                //count number of '=' at end of string
            }
            // The count is always appended, even when it is zero, so the result always ends in a
            // digit.
            sHexMAPIEntryId = sHexMAPIEntryId + iLenMAPIEntry.ToString();       //append number of '=' as padding char in string format

            return sHexMAPIEntryId;
        }

        /// <summary>
        /// Takes a mailbox ID and a MAPI entry ID and returns whatever GetFolderByEntryIdAsyncEx
        /// produces for them.
        /// </summary>
        public string GetGraphID(string sMailboxID, string sMAPIEntryID)
        {
            return GetFolderByEntryIdAsyncEx(sMailboxID, sMAPIEntryID);
        }

        /// <summary>
        /// Returns an empty string when not connected. Otherwise it requests a token from the
        /// client's provider on each call, returning empty if that throws.
        /// </summary>
        public string GetAuthToken()
        {
            string sGetAccessToken = string.Empty;
            
            if (GraphClient == null) return string.Empty;

            try
            {
                MsalAuthenticationProvider provider = GraphClient.AuthenticationProvider as MsalAuthenticationProvider;

                sGetAccessToken = OneDriveSyncTask.GetAccessToken.Invoke(provider.GetAccessToken);
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
            
            return sGetAccessToken;

        }

        /// <summary>
        /// Order matters: options are applied first, then the context is stored, because Update
        /// reads WContext.
        /// </summary>
        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            IWorkConfigure.TurnOffClassic(options);

            this.WContext = ctx;
            Update();
            Execute();

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Any exception from the context check is logged and not rethrown, so Execute(ctx,
        /// options) still continues to Execute().
        /// </summary>
        public override void Update()
        {
            try
            {
                WContext.IsOffSiteMode();
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }
        }

        /// <summary>
        /// Does nothing; all of this command's work is in the connect and token methods called
        /// directly by clients.
        /// </summary>
        public override void Execute()
        {
        }
    }
}
