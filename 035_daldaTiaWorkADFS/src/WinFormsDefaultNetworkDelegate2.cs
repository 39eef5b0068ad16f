using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using DotNetBrowser.WinForms;
using DotNetBrowser;

/*
network service is a shared object; therefore, we can only register ONE network delegate. we need our own subclass
to register the delegate, so we will have a generic delegate class (along with remote debugging )
and a specific delegate subclass.
*/
namespace daldaTia.Work.ADFS
{
    public class WAuthEventArgs : EventArgs
    {
        public AuthRequiredParams Parameters { get; set; }
        public bool Retry { get; set; }
        public bool UserCancelled { get; set; }
    }

    public class WDataPostingEventArgs: EventArgs
    {
        public string Url { get; set; }
        public PostData Post { get; set; }
    }

    // unit test constraints: we don't want to instantiate this object since it is too heavy-weight;
    // to make it easy to unit test, we instead subclass it to WinFormsDefaultNetwrokDelegate2 (ID'ed with 2)
    // and only unit test that class (we have to ignore the coverage of this base class)
    public class WinFormsDefaultNetworkDelegate2 : WinFormsDefaultNetworkDelegate, IWorkNetworkDelegate
    {
        // for detecting login cancelled
        public event EventHandler LoginCancelled;

        // for prompting
        public event AuthRequiredHandler AuthRequired;

        // for detecting rolling code
        public event PostDataHandler PostDataReceived;

        // initialization
        public static Func<Control, IWorkNetworkDelegate> CreateInstance { get; set; } = (Control c) => { return new WinFormsDefaultNetworkDelegate2(c); };
        public WinFormsDefaultNetworkDelegate2(Control value) : base(value)
        { }

        /// <summary>
        /// Returning true cancels the challenge; returning false lets the request continue with the
        /// credentials in parameters. Proxy challenges bypass subscribers and go straight to the
        /// base class.
        /// </summary>
        public override bool OnAuthRequired(AuthRequiredParams parameters)
        {
            Logger.Debug($"OnAuthRequired, user: {parameters.Username}, password: {(string.IsNullOrEmpty(parameters.Password) ? "" : "***")}, IsProxy: {parameters.IsProxy}");
            if (!parameters.IsProxy)
            {
                Logger.Debug("AuthRequired listener: " + (null == AuthRequired ? "not " : "") + "registered");
                var args = new WAuthEventArgs
                {
                    Parameters = parameters,
                    Retry = false,
                    UserCancelled = false
                };

                // With no subscriber, neither flag is set and the base class handles the
                // challenge.
                AuthRequired?.Invoke(this, args);

                // Cancel takes priority when a subscriber sets both flags.
                if (args.UserCancelled)
                {
                    Logger.LogMessage("OnAuthRequired cancelled");
                    LoginCancelled?.Invoke(this, EventArgs.Empty);
                    return true;
                }
                else if (args.Retry)
                {
                    Logger.Debug("authenticate via " + args.Parameters.Username);
                    return false;
                }
            }

            Logger.Debug("calling base OnAuthRequired");
            bool b = Base_OnAuthRequired(parameters);
            Logger.Debug($"base OnAuthRequired returned {b}");
            // A true result from the base class is reported as a cancellation too, so subscribers
            // see one LoginCancelled path.
            if (b)
            {
                Logger.LogMessage("OnAuthRequired cancelled");
                LoginCancelled?.Invoke(this, EventArgs.Empty);
            }

            return b;
        }

        [ExcludeFromCodeCoverage]
        protected virtual bool Base_OnAuthRequired(AuthRequiredParams parameters)
        {
            return base.OnAuthRequired(parameters);
        }

        public override void OnBeforeURLRequest(BeforeURLRequestParams parameters)
        {
            // The comparison is ordinal and case-sensitive. The event fires before the base class
            // sees the request, and the request is always passed on.
            if ("POST" == parameters.Method)
                PostDataReceived?.Invoke(this, new WDataPostingEventArgs { Url = parameters.Url, Post = parameters.PostData });

            // for the following reasons, we don't override this method (and let the base class handle the request):
            // 1.<frame name="Rolling Code"></frame>
            // 2.<object ID="PluginObj" TYPE="application/x-hmoxwebplugin" width="1" height="1">
            // 3.let the browser handle, like protected mode - make sure we can support protected mode
            Base_OnBeforeURLRequest(parameters);
        }

        [ExcludeFromCodeCoverage]
        protected virtual void Base_OnBeforeURLRequest(BeforeURLRequestParams parameters)
        {
            base.OnBeforeURLRequest(parameters);
        }
    }
}
