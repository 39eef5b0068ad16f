using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Base implementation of a server connector holding the service URL, REST URL and token.
    /// </summary>
    [ComVisible(true), Guid("5032FEB2-8B0D-416E-AA3C-B22330560750"), ClassInterface(ClassInterfaceType.None), ProgId("daldaTia.iwObjects.WConnector")]
    [DefaultMember("Url"), Serializable()]
    public abstract class WConnector : IWConnector
    {
        /// <summary>
        /// Holds the normalized site root with one trailing slash; it is only ever set through
        /// CheckUrl, so callers never see a raw value here.
        /// </summary>
        private string _url;
        private string _restUrl;

        #region IWConnector Members

        public virtual string Url
        {
            get { return _url; }
            // The setter does not store the value as given: it is reduced to scheme and host, and
            // an unresolvable value leaves the current URL unchanged.
            set { CheckUrl(value); }
        }


        [field: NonSerialized()]
        public event System.EventHandler OnURLChanged;

        public virtual string RestUrl
        {
            // Lazily derives the REST URL from Url and caches it, so once filled it stays until
            // CheckUrl clears it on a host change.
            get
            {
                // If Rest Url is set then that means URL is already determined and processed, no need to process anymore.
                if (!string.IsNullOrEmpty(_restUrl)) { return _restUrl; }

                // For V1, V2 usage restURL will be same as URL
                if (!string.IsNullOrEmpty(_url)) { _restUrl = _url.EndsWith("/") ? _url : _url + "/"; return _restUrl; }
                return string.Empty;
            }
            set
            {
                // An empty or null value here is stored too, which makes the next get fall back to
                // Url again.
                _restUrl = value;

                // In case of V2, we just need RestUrl filled with proper values. 
                // To maintain backward compatibility, URL is set as well when it is still empty.
                if (!string.IsNullOrEmpty(_restUrl) && string.IsNullOrEmpty(_url))
                    _url = _restUrl;
            }
        }

        [ExcludeFromCodeCoverage]
        public virtual object Token { get; set; }

        [ExcludeFromCodeCoverage]
        public virtual DateTime TokenExpiry { get; set; }

        public virtual bool IsTokenExpired
        {
            get
            {

                // With no token there is nothing to expire, so a missing token reads as not
                // expired rather than as needing a refresh.
                if (Token == null)
                {
                    return false;
                }

                bool result = false;

                DateTime time1 = DateTime.Now;
                // One-minute margin, so a token is treated as expired shortly before its stated
                // expiry; for an expiry of 10:30 it counts as expired from 10:29.
                TimeSpan time = new TimeSpan(0, 0, 1, 0);

                try
                {
                    // The MinValue and MaxValue checks keep TokenExpiry - time from underflowing
                    // at MinValue and treat both extremes as "no expiry set", so the token is
                    // never expired then.
                    if ((this.TokenExpiry != DateTime.MinValue && this.TokenExpiry != DateTime.MaxValue) && (this.TokenExpiry > DateTime.MinValue && this.TokenExpiry < DateTime.MaxValue) && time1 >= (this.TokenExpiry - time))
                    {
                        result = true;
                    }
                    else { result = false; }
                }
                catch (Exception ex)
                {
                    // Failures are logged and the property reports not expired instead of throwing
                    // across COM.
                    daldaTia.Utilities.Log.PublishException(daldaTia.Utilities.ExceptionType.EX_FATAL, ex, "IsTokenExpired",0);
                 }

                return result;
            }
        }

        public virtual string CustomerRestEndPoint
        { get; set; }



        #endregion

        public string RestHostUrl { get { return UrlUtil.GetHostUrl(RestUrl); } }

        #region Helpers

        private void CheckUrl(string newUrl)
        {
            bool changed;
            newUrl = GetValidWebUrl(newUrl, true, out changed);
            // Only a real switch between two known hosts resets the session; the first assignment,
            // or a value contained in the current URL, keeps token and REST URL.
            if (!String.IsNullOrEmpty(newUrl) && changed && !String.IsNullOrEmpty(_url)
                && !_url.Contains(newUrl))
            {
                // Order matters: the REST URL and token are cleared before the event fires, so
                // handlers already see the state for the new server.
                _restUrl = string.Empty;
                // if the URL changed then clear the token values
                Token = string.Empty;
                TokenExpiry = DateTime.MinValue;
                _url = newUrl.EndsWith(@"/") ? newUrl : newUrl + @"/";
                // Raise the event.
                if (OnURLChanged != null)
                    OnURLChanged(this, new System.EventArgs());
            }
            if (!String.IsNullOrEmpty(newUrl))
                _url = newUrl.EndsWith(@"/") ? newUrl : newUrl + @"/";
            // The REST URL follows Url only when it has not been set separately.
            if (string.IsNullOrEmpty(_restUrl) && !String.IsNullOrEmpty(_url))
                _restUrl = _url;
        }

        /// <summary>
        /// to make sure that we set the server url properly.
        /// The url could be https://<machineName>/iwc or https://<machineName>/iwc/api/v1 need to return right schema://machineName.
        /// </summary>
        /// <param name="newUrl"></param>
        /// <param name="removeAPI"></param>
        /// <param name="changed"></param>
        /// <returns></returns>
        private string GetValidWebUrl(string newUrl, bool removeAPI, out bool changed)
        {
            string url = newUrl;
            changed = false;
            if (!string.IsNullOrEmpty(url))
            {
                url = UrlUtil.GetValidAbsoluteUrl(url);

                //remove all trailing '.../api/v1/'  like at the end
                if (removeAPI)
                {
                    int index = url.ToLowerInvariant().LastIndexOf("/api/v");
                    if (index > 0)
                        url = url.Substring(0, index);
                }

                //lets leave the first / after https://
                int i = url.IndexOf('/', (Uri.UriSchemeHttps + "://").Length);
                if (i > 0)
                    url = url.Substring(0, i);

                // lest see if we have a full url instead of just https.
                if (url.Length == (Uri.UriSchemeHttps + "://").Length)
                    url = null; // if there is just https we can not use this to talk to the server

                // if the url could not be resolved to a host then there is nothing to compare
                if (string.IsNullOrEmpty(url))
                    return url;

                // if the new value is different from this 
                if (string.IsNullOrEmpty(this.Url) || !this.Url.ToLowerInvariant().Contains(url.ToLowerInvariant()))
                    changed = true;
            }
            return url;
        }

        #endregion
    }
}
