using daldaTia.iwObjects;

namespace allaLor
{
  class CheckForUpdateManualRequest : UpdateManagerRequest
  {
    public override int SessionId
    {
      get { return ((WIPCCheckForUpdateManualMessage)Message).SessionId; }
    }

    public CheckForUpdateManualRequest(WIPCCheckForUpdateManualMessage message) : base(message)
    { }
  }
}
