/*
 * Provides two login agents that get a refresh token. WTrustedLoginAgent is a composite: it first
 * retries the agent that last succeeded; otherwise it builds Kerberos, then SAML or network agents
 * through WLoginAgentFactory. It copies its own HostUri, TimeOut and Silent into each agent and
 * keeps the one that works, so CurrentToken and the login type follow it. WKerberosLoginAgent gets
 * a Kerberos ticket for a service principal derived from the host URI. It encodes the ticket as
 * Base64 and passes it to FromKerberosToken, recording an error code and text on failure.
 */
using System;
using System.IdentityModel.Tokens;
using System.Net;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

namespace daldaTia.Work.ADFS
{
    internal class WTrustedLoginAgent : WLoginAgentBase
    {
        protected WLoginAgentBase LastSucceededAgent { get; set; }
        /// <summary>
        /// Null until some agent has succeeded, and again after an attempt in which every agent
        /// fails.
        /// </summary>
        internal override RefreshToken CurrentToken => LastSucceededAgent?.CurrentToken;
        internal WTrustedLoginAgent()
        {
            _loginType = CommonLoginTypes.Trusted;
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            {//if the agent succeeded previously, just go for it
                // Silent is copied again because it may have changed on this agent since InitAgent
                // configured the cached agent.
                if (LastSucceededAgent != null)
                    LastSucceededAgent.Silent = Silent;
                // If the cached agent fails, control falls through to building fresh agents
                // instead of returning false.
                if (LastSucceededAgent != null && LastSucceededAgent.GetRefreshToken())
                    return true;
            }
            {//setup the agent
                //kerberos
                if (IsLoginTypeSupported(CommonLoginTypes.Kerberos))
                {
                    // Each attempt builds a new agent. LastSucceededAgent is replaced only when
                    // one of them succeeds.
                    var agent = WLoginAgentFactory.CreateAgent(CommonLoginTypes.Kerberos);
                    InitAgent(agent);
                    if (agent.GetRefreshToken())
                    {
                        LastSucceededAgent = agent;
                        // _loginType switches to the type that worked, so after success this agent
                        // reports Kerberos, Saml or Network instead of Trusted.
                        _loginType = CommonLoginTypes.Kerberos;
                        return true;
                    }
                    // Errors are copied before the next agent is tried. After a full failure,
                    // LastErrorCode and LastError hold the values of the last agent attempted.
                    LastErrorCode = agent.LastErrorCode;
                    LastError = agent.LastError;
                }
                //saml
                if (IsLoginTypeSupported(CommonLoginTypes.Saml))
                {
                    var agent = WLoginAgentFactory.CreateAgent(CommonLoginTypes.Saml);
                    InitAgent(agent);
                    if (agent.GetRefreshToken())
                    {
                        LastSucceededAgent = agent;
                        _loginType = CommonLoginTypes.Saml;
                        return true;
                    }
                    LastErrorCode = agent.LastErrorCode;
                    LastError = agent.LastError;
                }
                else
                {
                    //network
                    var agent = WLoginAgentFactory.CreateAgent(CommonLoginTypes.Network);
                    // This network agent runs only when SAML is not supported. If SAML is
                    // supported but fails, no network attempt follows.
                    InitAgent(agent);
                    if (agent.GetRefreshToken())
                    {
                        LastSucceededAgent = agent;
                        _loginType = CommonLoginTypes.Network;
                        return true;
                    }
                    LastErrorCode = agent.LastErrorCode;
                    LastError = agent.LastError;
                }
                // Clearing the cached agent makes CurrentToken null and sends the next call back
                // to Kerberos first.
                LastSucceededAgent = null;
                _loginType = CommonLoginTypes.Trusted;
                return false;
            }
        }

        /// <summary>
        /// Must run before the agent's GetRefreshToken so it targets the same host with the same
        /// timeout and silent setting as this agent.
        /// </summary>
        protected void InitAgent(WLoginAgentBase agent)
        {
            agent.HostUri = this.HostUri;
            agent.TimeOut = this.TimeOut;
            agent.Silent = this.Silent;
        }
    }

    internal class WKerberosLoginAgent : WLoginAgentBase
    {
        internal WKerberosLoginAgent()
        {
            _loginType = CommonLoginTypes.Kerberos;
        }

        protected override bool GetRefreshToken(RefreshToken rtoken)
        {
            var ret = false;
            try
            {
                // Exceptions from parsing the URI or requesting the ticket are caught below. They
                // are logged with any inner message and become LastErrorCode 1, with ret left
                // false.
                var token = GetKerberosToken();
                if (string.IsNullOrWhiteSpace(token))
                {
                    // Code 1 marks a local failure to get a ticket, as opposed to the server code
                    // copied from rtoken below.
                    LastErrorCode = 1;
                    return false;
                }
                // ret takes the exchange result. On success the method returns true and leaves the
                // error fields untouched.
                if (!(ret = rtoken.FromKerberosToken(token)))
                {
                    LastErrorCode = rtoken.LastReturnCode;
                    LastError = rtoken.LastRequestResponse;
                    Logger.LogMessage(string.Format("agent failed to get {0}, host: {1}", "refresh token", this.HostUri));
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(string.Format("error: {0}", e.Message));
                if (e.InnerException != null)
                {
                    Logger.LogMessage(string.Format("inner exception: {0}", e.InnerException.Message));
                }
                LastErrorCode = 1;
                LastError = e.Message;
            }
            return ret;
        }

        protected string GetKerberosToken()
        {
            string Base64Token = null;

            // new Uri throws for a relative or malformed HostUri. That exception is caught in
            // GetRefreshToken.
            var ouri = new Uri(HostUri);
            var host = ouri.DnsSafeHost;
            #region get token call
            // The principal name is the fixed service-class prefix, a slash, and the DNS-safe host
            // taken from HostUri. Path and port are dropped.
            var spn = string.Format("IMDMSSVC/{0}", host);
            // Asks for a ticket at Identification impersonation level using the default
            // credentials. The as-cast gives null when DefaultCredentials is not a
            // NetworkCredential.
            var provider = IWorkKerberosSecurityTokenProvider.CreateInstance(spn, TokenImpersonationLevel.Identification, CredentialCache.DefaultCredentials as NetworkCredential);
            if (provider != null)
            {
                // The request waits up to one minute. A token of any other type becomes null
                // through the cast and leaves Base64Token null.
                var token = provider.GetToken(TimeSpan.FromMinutes(1.0)) as KerberosRequestorSecurityToken;
                if (token != null)
                    Base64Token = Convert.ToBase64String(token.GetRequest());
            }
            #endregion
            if (string.IsNullOrEmpty(Base64Token))
            {
                Logger.LogMessage("failed to get kerberos token for host " + host);
            }
            else
            {
                Logger.LogMessage(string.Format("got kerberos token for host {0}, length: {1}", host, Base64Token.Length));
            }
            // Returns null when no ticket was obtained, and the caller's IsNullOrWhiteSpace check
            // treats that as failure.
            return Base64Token;
        }
    }
}
