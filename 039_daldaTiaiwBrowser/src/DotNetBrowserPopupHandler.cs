/*
 * Decides what happens when the embedded browser asks to open a popup. A popup URL whose query has
 * imInternalWindow=true opens in a child popup container placed in the host's form, or in the
 * control itself if it has no form. Other http or https URLs go to the system's default handler.
 * IsInternalUrl removes the flag so the child window loads the URL without it.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using DotNetBrowser;
using daldaTia.Utilities;
using iwZipHttpServer;

namespace daldaTia.iwBrowser
{
    public class DotNetBrowserPopupHandler : PopupHandler
    {
        /// <summary>
        /// Host control, used to find the parent form for child windows.
        /// </summary>
        private readonly Control control;

        public DotNetBrowserPopupHandler(Control control)
        {
            this.control = control;
        }

        public PopupContainer HandlePopup(PopupParams popupParams)
        {
            if (!string.IsNullOrEmpty(popupParams.URL))
            {
                string url;
                if(IsInternalUrl(popupParams.URL, out url))
                {
                    // Here url is the rebuilt address with the flag removed.
                    return CreateChildWindow(url);
                }
                try
                {
                    Uri target;
                    // If IsInternalUrl could not parse the address, url is empty, TryCreate fails
                    // and nothing opens; only http and https are passed on.
                    if (Uri.TryCreate(url, UriKind.Absolute, out target) &&
                        (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(target.AbsoluteUri);
                    }
                    else
                    {
                        Log.Debug("Popup URL is not a web address and was not opened");
                    }
                }
                catch(Exception ex)
                {
                    Log.PublishException(ExceptionType.Error, ex, ex.Message);
                }
            }

            // Null is returned for external or empty URLs, so no in-browser popup is created.
            return null;
        }

        private PopupContainer CreateChildWindow(string url)
        {
            //If we don't find a form, we will use the control itself as the parent
            Form form = control.FindForm();
            if (form != null)
            {
                Log.Debug("Found form");
                return new DotNetBrowserPopupContainer(form, url);
            }

            Log.Debug("Did not find form");
            return new DotNetBrowserPopupContainer(control, url);
        }

        private bool IsInternalUrl(string url, out string newUrl)
        {
            bool isInternal = false;
            newUrl = string.Empty;
            try
            {
                var uri = new Uri(url);
                NameValueCollection qscoll = HttpUtility.ParseQueryString(uri.Query);
                var internalWindowValue = qscoll.Get("imInternalWindow");
                // The value is trimmed and compared ignoring case, so " TRUE " counts as internal,
                // while any other value or a missing key does not.
                isInternal = "true".Equals(internalWindowValue?.Trim(), StringComparison.InvariantCultureIgnoreCase);
                if (internalWindowValue != null)
                {
                    qscoll.Remove("imInternalWindow");
                }
                newUrl = qscoll.ToQueryString();
                UriBuilder builder = new UriBuilder(uri);
                // The leading '?' is trimmed because the UriBuilder.Query setter adds its own.
                builder.Query = qscoll.ToQueryString().TrimStart('?');

                newUrl = builder.ToString();
            }
            catch(Exception ex)
            {
                // On a parse failure the method returns false and newUrl stays empty.
                Log.PublishException(ExceptionType.Error, ex, ex.Message);
            }
            return isInternal;
        }
    }
}
