/*
 * Serves a fixed embedded favicon for favicon.ico and one embedded PNG for every user-photo path,
 * whatever user or library the path names. Both resources are opened once in the constructor and
 * kept for the handler's lifetime; each request copies the chosen one into a new memory stream
 * that goes to the inherited ProcessResponse.
 */
using daldaTia.Utilities;
using iwPortable;
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;

namespace iwZipHttpServer
{
    public class iwUserPhotoHandler : baseResponseHandler, IResponseHandler
    {
        private readonly Stream photoStream;
        private readonly Stream favicon;

        public iwUserPhotoHandler()
        {
            var assembly = Assembly.GetExecutingAssembly();
            photoStream = assembly.GetManifestResourceStream("iwZipHttpServer.photo.png");
            favicon = assembly.GetManifestResourceStream("iwZipHttpServer.favicon.ico");
        }

        ~iwUserPhotoHandler()
        {
            TryStreamClose(photoStream);
            Dispose(!_disposed);
        }

        public bool IsHandledCall(string filename)
        {
            // Paths here carry no work/ prefix: v2 customer, library and user photo paths, and any
            // v1 user photo path.
            return IsFavIcon(filename) || Regex.IsMatch(filename, @"^api\/v2\/customers\/[^\/]+?\/libraries\/[^\/]+?\/users\/[^\/]+?\/photo") || Regex.IsMatch(filename, @"^api\/v1\/users\/.+?\/photo");
        }

        private bool IsFavIcon(string filename)
        {
            return "favicon.ico" == filename;
        }

        public bool ProcessRequest(string filename, IHttpListenerContext context)
        {
            Log.TraceEnter();

            var isFavIcon = IsFavIcon(filename);
            var sourceStream = isFavIcon ? favicon : photoStream;

            Stream stream = new MemoryStream();
            // Rewinding is needed because the previous request's copy left the shared resource
            // stream at its end.
            sourceStream.Seek(0, SeekOrigin.Begin);
            sourceStream.CopyTo(stream);
            stream.Seek(0, SeekOrigin.Begin);

            // The content type follows the same favicon test that chose the source stream.
            var type = isFavIcon ? @"image/vnd.microsoft.icon"  : @"image/png";
            var contentLength = stream?.Length ?? 0;

            Log.TraceExit();
            return ProcessResponse(stream, type, DateTime.Now, contentLength, context, filename, HttpStatusCode.OK);

        }

        /// <summary>
        /// Closes and disposes both resource streams once; the inherited flag stops a second pass.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                TryStreamClose(photoStream);
                TryStreamClose(favicon);
                TryDispose(photoStream);
                TryDispose(favicon);

                _disposed = true;
            }
        }
    }


}
