/*
 * Request for a changed auto-update setting or channel. SessionId is read from the wrapped
 * message. Two such requests are equal when the auto-download flag, channel id and type name
 * match, and the session is not compared. A request forfeits for a null argument or for another
 * settings-changed request carrying different values. Requests of other types never cause
 * forfeiture.
 */
using daldaTiaStayExecCommon;
using daldaTia.iwObjects;

namespace allaLor
{
  class UpdateManagerSettingsChangedRequest : UpdateManagerRequest
  {
    public override int SessionId
    {
      // The cast throws if the wrapped message is not a settings-changed message, which the
      // constructor's parameter type rules out.
      get { return ((WIPCUpdateManagerSettingsChangedMessage)Message).SessionId; }
    }

    public UpdateManagerSettingsChangedRequest(WIPCUpdateManagerSettingsChangedMessage message) : base(message)
    { }

    protected override bool SatisfiesForfeitureStandard(UpdateManagerRequest toExamine)
    {
      bool forfeited = false;

      if (toExamine == null)
      {
        forfeited = true;
      }
      else if (toExamine is UpdateManagerSettingsChangedRequest)
      {
        if (SatisfiesEqualityStandard(toExamine) == true)
        {
          forfeited = false;
        }
        else
        {
          forfeited = true;
        }
      }
      else
      {
        forfeited = false;
      }
      return forfeited;
    }

    protected override bool SatisfiesEqualityStandard(UpdateManagerRequest toExamine)
    {
      bool equals = false;
      if (toExamine == null)
      {
        equals = false;
      }
      else if (toExamine.Message is WIPCUpdateManagerSettingsChangedMessage)
      {
        var toExamineMessage = (WIPCUpdateManagerSettingsChangedMessage)toExamine.Message;
        var myMessage = (WIPCUpdateManagerSettingsChangedMessage)Message;
        // UpdateChannelId.Equals is called on the examined message, so a null channel id there
        // throws.
        if ((toExamineMessage.AutoDownloadUpdate == myMessage.AutoDownloadUpdate) &&
            toExamineMessage.UpdateChannelId.Equals(myMessage.UpdateChannelId) &&
            toExamineMessage.TypeFullName.Equals(myMessage.TypeFullName))
        {
          equals = true;
        }
        else
        {
          equals = false;
        }
      }
      return equals;
    }
  }
}
