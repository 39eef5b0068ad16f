using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Entry point to the REST agents; disposing it is expected to release the agents it hands out.
    /// </summary>
    public interface IWRestAgency : IDisposable
    {
        IWRestDocumentAgent DocumentAgent { get; }
        IWRestFolderAgent FolderAgent { get; }
        IWRestWorkspaceAgent WorkspaceAgent { get; }
        IWRestUserAgent UserAgent { get; }
        IWRestSettingAgent SettingAgent { get; }
        IWRestEmailAgent EmailAgent { get; }
        IWRestFileAgent FileAgent { get; }
        // By default, the agent will check token expiration before requests and refresh token if needed. 
        bool AutoRetry { get; set; }
        IWRestAnalyticsAgent AnalyticsAgent { get; }
    }
}
