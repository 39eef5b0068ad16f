using System;

using daldaTia.Work.RestServices;
using static daldaTia.Work.RestServices.WRestResponseContracts;

namespace daldaTia.Work.ADFS
{
   /// <summary>
   /// A Login Agent that tries to login on the FileServer using the logintype
   /// preferred by the server. First IW/SAML2. OAuth2/OAD2 if SAML2/IW/ADFS is 
   /// not supported.  
   /// 
   /// This is the public type that needs to be instantiated, this acts as a 
   /// facade for the other types that are used behind the scene.
   /// 
   /// This is the login agent to be used when OAuth2 authentication is supported by
   /// the server *and* your client is iWsrv server registered and distributed with the
   /// FileServer.
   /// </summary>
   internal class WAuto2LoginAgent : WAutoLoginAgent, IWRegisteredAgent
   {
      /// <summary>
      /// Client id that is used for OAuth2 login, will ordinarily be registered
      /// with iwsrv server that is distributed with the FileServer. 
      /// These will use v2 api's only.
      /// </summary>
      protected string RegisteredClientID
      {
         get;
         set;
      }
      protected string RegisteredExtensionID
      {
         get;
         set;
      }
      internal WAuto2LoginAgent( string clientID, string extensionID )
      {
         _loginType = CommonLoginTypes.Auto2;
         RegisteredClientID = clientID;
         RegisteredExtensionID = extensionID;
      }

      internal WAuto2LoginAgent( string clientID, string extensionID, WLoginAgentBase innerAgent ) :
         base( innerAgent )
      {
         RegisteredClientID = clientID;
         RegisteredExtensionID = extensionID;
      }
      public void UpdateRegisteredIDs( string client, string extension )
      {
         // The first non-empty client id is adopted. Later calls only change the extension id when
         // the same client id is given, so a different client never replaces the registered one.
         if ( string.IsNullOrEmpty( RegisteredClientID ) )
         {
            RegisteredClientID = client;
            RegisteredExtensionID = extension;
         }
         else if ( client == RegisteredClientID )
         {
            RegisteredExtensionID = extension;
         }
         // Passed on unchanged so a wrapped registered agent stays in step, whatever this agent
         // kept.
         if ( InnerAgent is IWRegisteredAgent registeredAgent )
         {
            registeredAgent.UpdateRegisteredIDs( client, extension );
         }
      }
      protected override bool GetRefreshToken( RefreshToken rtoken )
      {
         // Tri-state: -1 means OAuth2 support has not been asked yet, 1 supported, 0 not. It
         // carries the answer from the inner-agent check to the probe below, so the server is
         // queried at most once per call here.
         int logintypeOK = -1;
         if ( InnerAgent != null )
         {
            bool retainInner = true;  // oaut2 or adfs, yes that's all there is to it
            if ( InnerAgent.LoginType != CommonLoginTypes.OAuth2 )
            {
               logintypeOK = IsLoginTypeSupported( CommonLoginTypes.OAuth2 ) ? 1 : 0;
               if ( logintypeOK == 1 ) retainInner = false;
            }
            else
            {
               // The existing OAuth2 agent is dropped when OAuth2 has been turned off in the
               // options.
               if ( !WLoginOptions.OAuth2Allowed ) retainInner = false;
            }
            if ( retainInner )
            {
               InnerAgent.Silent = Silent;
               if ( InnerAgent.GetRefreshToken( ) ) return true;
               LastErrorCode = InnerAgent.LastErrorCode;
               LastError = InnerAgent.LastError;
               LoginCancelled = InnerAgent.LoginCancelled;
               return false;
            }
            // wrong innerAgent forced me to define new inner agent for oauth.
            // this new inneragent will be retained if login works.
            InnerAgent = null;
            _loginType = CommonLoginTypes.Auto2;
         }

         // oauth2 is supported - try it first
         if ( logintypeOK == -1 ) logintypeOK = IsLoginTypeSupported( CommonLoginTypes.OAuth2 ) ? 1 : 0;
         if ( logintypeOK == 1 )
         {
            WLoginAgentBase oauthAgent = WLoginAgentFactory.CreateAgentWithIDs( CommonLoginTypes.OAuth2, 
               RegisteredClientID, RegisteredExtensionID );
            InitAgent( oauthAgent );

            if ( oauthAgent.GetRefreshToken( ) )
            {
               // The new agent is kept only after a successful refresh token; on failure only its
               // error state is copied.
               InnerAgent = oauthAgent;
               _loginType = oauthAgent.LoginType;
               return true;
            }
            LastErrorCode = oauthAgent.LastErrorCode;
            LastError = oauthAgent.LastError;
            LoginCancelled = oauthAgent.LoginCancelled;
            return false;
         }

         // Only try if the RestApi was not reported as unsupported
         if ( LastErrorCode != 501 && base.GetRefreshToken( rtoken ) )  // sets last state
         {
            return true;
         }
         // Reset so a failed fallback leaves this agent reporting Auto2 rather than whatever type
         // the base attempt set.
         _loginType = CommonLoginTypes.Auto2;
         return false;
      }

      protected override bool IsLoginTypeSupported( CommonLoginTypes t )
      {
         if ( t == CommonLoginTypes.OAuth2 && !WLoginOptions.OAuth2Allowed ) return false;

         // if preferece application override is in place, go with it.
         int p = GetLoginTypePreference( t );
         if ( p == 1 ) return true;
         if ( p == 0 ) return false;

         JsonApiOutput output;
         if ( WRestLogin.PreLoginApi( HostUri, out output ) != 200 || output?.Data.Versions == null )
         {
            LastErrorCode = 501;
            return false;
         }

         bool v1 = false;
         bool v2 = false;
         foreach ( var v in output.Data.Versions )
         {
            // Versions without a URL are ignored, as if absent.
            if ( string.IsNullOrEmpty( v.Url ) ) continue;  // not meant
            if ( string.Compare( v.Name, "v2", true ) == 0 ) v2 = true;
            else if ( string.Compare( v.Name, "v1", true ) == 0 ) v1 = true;
         }

         // if v2 is not present we dont know what url to pick
         if ( !v2 || ( !v1 && string.IsNullOrEmpty( RegisteredClientID ) ) )
         {
            LastErrorCode = 501;
            return false;
         }

         // Default behaviour - v1 is supported
         if ( ( v1 & v2 ) && t != CommonLoginTypes.OAuth2 )
         {
            return base.IsLoginTypeSupported( t );
         }

         // OAuth2 is not usable if
         //  1) the server does not offer oauth OR
         //  2) client Does Not Support OAuth
         if ( output.Data.Capabilities == null || 
            Array.IndexOf( output.Data.Capabilities, "oauth" ) == -1 || string.IsNullOrEmpty( RegisteredClientID ) )
         {
            return false;
         }
         return true;
      }
      internal override string GetAppToken( string appName, out DateTime tokenExpiry, out bool revoked )
      {
         // An OAuth2 inner agent is created lazily, only when none exists yet, and it is retained
         // without a sign-in attempt.
         if ( InnerAgent == null && IsLoginTypeSupported( CommonLoginTypes.OAuth2 ) )
         {
            WLoginAgentBase oauthAgent = WLoginAgentFactory.CreateAgentWithIDs( CommonLoginTypes.OAuth2,
               RegisteredClientID, RegisteredExtensionID );
            InitAgent( oauthAgent );

            InnerAgent = oauthAgent;
            _loginType = oauthAgent.LoginType;
         }
         return base.GetAppToken( appName, out tokenExpiry, out revoked );
      }
      internal override RefreshToken CreateRefreshToken( )
      {
         return new RefreshToken( HostUri, RegisteredClientID );
      }
   }
}
