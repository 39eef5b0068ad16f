namespace iwZipHttpServer
{
    /// <summary>Type of Integration Agent Http Server</summary>
    public enum HttpServerType
    {
        /// <summary>Full version of iwZipHttpServer. Serves .iwl-files as well as REST-requests and files.</summary>
        FullServer,
        /// <summary>Limited version. Only serves .iwl-files</summary>
        IWLServer,
        /// <summary>Used for only one web service request. After response the server will be stopped</summary>
        IconServerSingleUse,
        /// <summary>The IWL server on the given address and port (iwlbackground).</summary>
        Zip = IWLServer,
    }
}
