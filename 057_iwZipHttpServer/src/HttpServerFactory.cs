using System;

namespace iwZipHttpServer
{
    public static class HttpServerFactory
    {
        /// <summary>
        /// Create an instance of an IHttpServer based on the requested <code>type</code> parameter
        /// </summary>
        /// <param name="type">Type of <code>IHttpServer</code>, supported by this libaray</param>
        /// <param name="address">The listening address of the server. Mainly useful with <code>HttpServerType.IWLServer</code></param>
        /// <param name="port">The listening port of the server. Mainly useful with <code>HttpServerType.IWLServer</code></param>
        /// <returns></returns>
        public static IHttpServer GetInstance(HttpServerType type, string address = null, int port = 0)
        {
            // FullServer and any unlisted type use the parameterless constructor, and address and
            // port are ignored.
            IHttpServer ret;

            switch (type) {
                case HttpServerType.FullServer:
                    {
                        ret = new iwZipHttpServer();
                        break;
                    }
                case HttpServerType.IconServerSingleUse:
                    {
                        address = address ?? "http://localhost";
                        ret = new iwZipHttpServer(new IResponseHandler[] { new iwUserPhotoHandler() }, new WNetHttpListener(), address, port, true);
                        break;
                    }
                case HttpServerType.IWLServer:
                    {
                        address = address ?? "http://127.0.0.1";
                        // A port of 0 means "not given" and is replaced by 17871.
                        port = port != 0 ? port : 17871;
                        // Unlike the icon server, this one uses WMonoHttpListener and has no
                        // timeout tuning.
                        ret = new iwZipHttpServer(new IResponseHandler[] { new iwIWLResponseHandler() }, new WMonoHttpListener(), address, port, false);
                        break;
                    }
                default:
                    {
                        ret = new iwZipHttpServer();
                        break;
                    }
            }

            return ret;
        }
    }
}
