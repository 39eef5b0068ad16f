/*
 * Wraps WebView2 event arguments and request and response objects in classes whose virtual members
 * forward to the wrapped TargetObject, so callers can depend on these types and substitute
 * overrides. Setters such as Cancel, SelectedCertificate and Handled write straight through to the
 * underlying WebView2 object. Nested wrappers for the request, its headers and the response are
 * built on first access and reused afterwards.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;

namespace daldaTia.Work.ADFS
{
    public class WorkNavigationStartingEventArgs : EventArgs
    {
        public virtual String Uri { get => TargetObject.Uri; }
        public virtual Boolean IsUserInitiated { get => TargetObject.IsUserInitiated; }
        public virtual Boolean IsRedirected { get => TargetObject.IsRedirected; }
        public virtual CoreWebView2HttpRequestHeaders RequestHeaders { get => TargetObject.RequestHeaders; }
        /// <summary>
        /// Writing Cancel changes the underlying WebView2 arguments, which is how the automation
        /// agent stops a navigation that holds the network.html? marker.
        /// </summary>
        public virtual Boolean Cancel { get => TargetObject.Cancel; set => TargetObject.Cancel = value; }
        public virtual UInt64 NavigationId { get => TargetObject.NavigationId; }

        /// <summary>
        /// This must be set before any forwarding member is read, because each one dereferences it
        /// directly.
        /// </summary>
        public CoreWebView2NavigationStartingEventArgs TargetObject { get; set; } 
    }
    public class WorkNavigationCompletedEventArgs : EventArgs
    {
        public CoreWebView2NavigationCompletedEventArgs TargetObject { get; set; }
        public virtual Boolean IsSuccess { get => TargetObject.IsSuccess; }
        public virtual CoreWebView2WebErrorStatus WebErrorStatus { get => TargetObject.WebErrorStatus; }
        public virtual UInt64 NavigationId { get => TargetObject.NavigationId; }
    }
    public class WorkHttpRequestHeaders
    {
        public CoreWebView2HttpRequestHeaders TargetObject { get; set; }
        public virtual Boolean Contains(String name)
        {
            return TargetObject.Contains(name);
        }
        public virtual String GetHeader(String name)
        {
            return TargetObject.GetHeader(name);
        }
    }
    public class WorkWebResourceRequest
    {
        private WorkHttpRequestHeaders InnerHeaders { get; set; }

        public CoreWebView2WebResourceRequest TargetObject { get; set; }
        public virtual String Uri { get => TargetObject.Uri; } 
        public virtual String Method { get => TargetObject.Method; }
        public virtual Stream Content { get => TargetObject.Content; }
        /// <summary>
        /// Built on first read and cached, so repeated reads return the same wrapper; replacing
        /// TargetObject afterwards does not rebuild it.
        /// </summary>
        public virtual WorkHttpRequestHeaders Headers { get => InnerHeaders ?? (InnerHeaders = new WorkHttpRequestHeaders() { TargetObject = TargetObject.Headers }); }
    }
    public class WorkWebResourceResponseView
    {
        public CoreWebView2WebResourceResponseView TargetObject { get; set; }
        public virtual Int32 StatusCode { get => TargetObject.StatusCode; }
    }
    public class WorkWebResourceResponseReceivedEventArgs : EventArgs
    {
        private WorkWebResourceRequest InnerRequest { get; set; }
        private WorkWebResourceResponseView InnerResponse { get; set; }

        public CoreWebView2WebResourceResponseReceivedEventArgs TargetObject { get; set; }
        /// <summary>
        /// The request wrapper is cached on first read just like Headers, so its own Headers cache
        /// is shared by every later reader.
        /// </summary>
        public virtual WorkWebResourceRequest Request { get => InnerRequest ?? (InnerRequest = new WorkWebResourceRequest() { TargetObject = TargetObject.Request }); }
        /// <summary>
        /// The response wrapper is also created once and reused, tied to the TargetObject present
        /// at first access.
        /// </summary>
        public virtual WorkWebResourceResponseView Response { get => InnerResponse ?? (InnerResponse = new WorkWebResourceResponseView() { TargetObject = TargetObject.Response }); }
    }
    public class WorkClientCertificateRequestedEventArgs : EventArgs
    {
        public CoreWebView2ClientCertificateRequestedEventArgs TargetObject { get; set; }
        public virtual IReadOnlyList<CoreWebView2ClientCertificate> MutuallyTrustedCertificates { get => TargetObject.MutuallyTrustedCertificates; }
        /// <summary>
        /// Write-through setters let a handler pick one of the MutuallyTrustedCertificates and mark
        /// the request handled directly on the underlying arguments.
        /// </summary>
        public virtual CoreWebView2ClientCertificate SelectedCertificate { get => TargetObject.SelectedCertificate; set => TargetObject.SelectedCertificate = value; }
        public virtual Boolean Handled { get => TargetObject.Handled; set => TargetObject.Handled = value; } 
    }
}
