using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Workspace agent handed out by IWRestAgency.WorkspaceAgent; disposed with the agency.
    /// </summary>
    public interface IWRestWorkspaceAgent : IDisposable
    {
    }
}
