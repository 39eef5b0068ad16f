/*
 * Maps each of the four request-bearing message types to its request class. The first matching
 * type check wins, and any other message type produces null.
 */
using daldaTiaStayExecCommon;
using daldaTia.iwObjects;

namespace allaLor
{
  class UpdateManagerRequestFactory
  {
    public static UpdateManagerRequest CreateUpdateManagerRequest(WIPCMessageBase message)
    {
      UpdateManagerRequest request = null;

      if (message is WIPCCheckForUpdateMessage)
      {
        request = new CheckForUpdateRequest((WIPCCheckForUpdateMessage)message);
      }
      else if (message is WIPCCheckForUpdateManualMessage)
      {
        request = new CheckForUpdateManualRequest((WIPCCheckForUpdateManualMessage)message);
      }
      else if (message is WIPCInstallUpdateMessage)
      {
        request = new InstallUpdateRequest((WIPCInstallUpdateMessage)message);
      }
      else if (message is WIPCUpdateManagerSettingsChangedMessage)
      {
        request = new UpdateManagerSettingsChangedRequest((WIPCUpdateManagerSettingsChangedMessage)message);
      }
      else
      {
        request = null;
      }
      
      return request;
    }
  }
}
