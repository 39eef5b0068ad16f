/*
 * Declares the handler signature used by the server's and handlers' Request events.
 */
namespace iwZipHttpServer
{
    public delegate void WHttpServerRequestEventHandler(object sender, WHttpServerRequestEventArgs e);
}
