/*
 * Adapts a REST auth-info contract to the IWAppAuthInfo interface, exposing its JWT and a settings
 * view. The constructor puts empty contract objects in place of null input at both levels, so
 * neither Jwt nor Settings.Domain throws on a missing payload. The nested settings class picks the
 * domain from one of two contract fields.
 */
using System;

namespace daldaTia.iwObjects
{
    using IWInterfaces;
    using Work.RestServices;

    public class WAppAuthInfo : IWAppAuthInfo
    {
        public WAppAuthInfo(WRestAppAuthInfo.AppAuthInfo authInfo)
        {
            this._authInfo = authInfo ?? new WRestAppAuthInfo.AppAuthInfo();
            this._settings = new AppSettings(this._authInfo?.Settings);
        }

        #region IWAppAuthInfo Members

        public string Jwt
        {
            get
            {
                return this._authInfo.Jwt;
            }
        }

        public IWAppAuthInfoSettings Settings
        {
            get
            {
                return this._settings;
            }
        }

        #endregion

        #region PrivateDataMember
        private WRestAppAuthInfo.AppAuthInfo _authInfo { get; set; }

        private AppSettings _settings { get; set; }

        private class AppSettings : IWAppAuthInfoSettings
        {
            public AppSettings(WRestAppAuthInfo.AppSettings settings)
            {
                this._settings = settings ?? new WRestAppAuthInfo.AppSettings();
            }

            private WRestAppAuthInfo.AppSettings _settings { get; set; }

            public string Domain
            {
                get
                {
                    // Domain wins when it is non-empty; otherwise AppSettingsDomain is the
                    // fallback. For example, Domain "" with AppSettingsDomain "x" yields "x".
                    if (!String.IsNullOrEmpty(this._settings.Domain))
                    {
                        return this._settings.Domain;
                    }

                    return this._settings.AppSettingsDomain;
                }
            }
        }     
        #endregion
    }
}
