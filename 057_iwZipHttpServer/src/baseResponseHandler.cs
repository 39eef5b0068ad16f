/*
 * Base for response handlers. It writes a stream to an HTTP listener response with content
 * headers, or a bare status when there is no stream, and offers close and dispose helpers that
 * catch errors. Its Dispose pattern only records that disposal happened, since the class holds no
 * resources of its own.
 */
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Text;

namespace iwZipHttpServer
{
    public class baseResponseHandler : IDisposable
    {
        protected bool _disposed = false;

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        [SuppressMessage("Microsoft.Usage", "CA2215:DisposeMethodsShouldCallBaseClassDispose", Justification = "This class does not have to dispose the base object class.")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Derived classes override this to release their own resources; the flag is set only on
        /// the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this._disposed)
            {
                if (disposing)
                {
                    // Note disposing has been done.
                    _disposed = true;
                }
            }
        }
        protected bool ProcessResponse(Stream response, string contentType, DateTime lastModified, long Length, IHttpListenerContext context, string filename, HttpStatusCode statusCode = HttpStatusCode.OK)
        {
            Log.TraceEnter();
            bool handled = false;
            if (response != null)
            {
                try
                {
                    // On this path the status is 200 whatever statusCode is passed; statusCode
                    // takes effect only when response is null.
                    context.Response.StatusCode = 200;
                    context.Response.ContentType = contentType;
                    // The declared length must equal the bytes copied below, so callers pass the
                    // full stream length.
                    context.Response.ContentLength64 = Length;
                    context.Response.AddHeader("Date", DateTime.Now.ToString("r"));
                    context.Response.AddHeader("Last-Modified", lastModified.ToString("r"));

                    if (context.Response is IHttpListenerResponseEx)
                    {
                        (context.Response as IHttpListenerResponseEx).ContentEncoding = Encoding.UTF8;
                    }
                    // Copies in 16 KB chunks and then closes the source stream; a failure here is
                    // logged and leaves handled false.
                    response.CopyTo(context.Response.OutputStream, 16384);
                    response.Close();
                    context.Response.OutputStream.Flush();
                    handled = true;
                }
                catch (Exception ex)
                {
                    Log.Error("iwZipHttpServer Request Error: " + filename + " - " + ex.Message);
                }
            }
            else
            {
                // With no stream, an explicit non-OK status is sent and counts as handled, while
                // the default OK becomes 404 and the method returns false.
                context.Response.StatusCode = statusCode != HttpStatusCode.OK ? (int)statusCode : (int)HttpStatusCode.NotFound;
                handled = !(statusCode == HttpStatusCode.OK);
            }
            // The output stream is closed on every path, so the response is complete when this
            // method returns.
            context.Response.OutputStream.Close();
            Log.TraceExit();
            return handled;
        }

        protected void TryDispose(object obj)
        {
            try
            {
                // Any exception raised while disposing is published to the cloud log instead of
                // propagating.
                if (obj != null)
                {
                    (obj as IDisposable).Dispose();
                    obj = null;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.daldaTiaApp, ex, "baseResponseHandler::TryDispose");
            }
        }

        protected void TryStreamClose(Stream p)
        {
            if (p != null)
            {
                try
                {
                    p.Close();
                }
                catch (Exception ex)
                {
                    Log.Error("photoStream Stream.Close error", ex);
                }
            }
        }
    }
}
