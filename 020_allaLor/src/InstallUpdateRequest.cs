using daldaTia.iwObjects;

namespace allaLor
{
  class InstallUpdateRequest : UpdateManagerRequest
  {
    public override int SessionId
    {
      get { return ((WIPCInstallUpdateMessage)Message).SessionId; }
    }

    public InstallUpdateRequest(WIPCInstallUpdateMessage message) : base(message)
    { }
  }
}
