using daldaTia.iwObjects;

namespace allaLor
{
  class CheckForUpdateRequest : UpdateManagerRequest
  {
    public override int SessionId
    {
      get { return ((WIPCCheckForUpdateMessage)Message).SessionId; }
    }

    public CheckForUpdateRequest(WIPCCheckForUpdateMessage message) : base(message)
    { }
  }
}
