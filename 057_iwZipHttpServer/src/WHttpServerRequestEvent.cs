using daldaTia.Utilities.Types;

namespace iwZipHttpServer
{
    /// <summary>
    /// Raised by the server with the original handler as the sender.
    /// </summary>
    public delegate void WHttpServerRequestEventHandler(object sender, WHttpServerRequestEventArgs e);
    /// <summary>
    /// Carries the EHttpServerRequest kind of the request that was served.
    /// </summary>
    public class WHttpServerRequestEventArgs : WGenericEventArgs<EHttpServerRequest>
      {
        /// <summary>
        /// create object for raising event
        /// </summary>
        /// <param name="type">type of the http server request</param>
        public WHttpServerRequestEventArgs(EHttpServerRequest type) : base(type) { }
    }
}
