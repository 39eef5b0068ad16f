/*
 * Base class for queued requests. Each request wraps a pipe message, and the queue's interface
 * methods are routed to two virtual standards that subclasses may override. By default a request
 * never forfeits. Two requests are duplicates when both messages are null, or when both have the
 * same SessionId and message type name. SessionId is 0 unless a subclass overrides it.
 */
using daldaTiaStayExecCommon;
using daldaTia.iwObjects;

namespace allaLor
{
  abstract class UpdateManagerRequest : IQueueLegitimizable<UpdateManagerRequest>
  {
    public WIPCMessageBase Message { get; }
    public UpdateManagerRequest(WIPCMessageBase message)
    {
      Message = message;
    }
    protected virtual bool SatisfiesForfeitureStandard(UpdateManagerRequest toExamine)
    {
      return false;
    }

    /// <summary>
    /// toExamine itself is dereferenced without a null check, so a null argument throws.
    /// </summary>
    protected virtual bool SatisfiesEqualityStandard(UpdateManagerRequest toExamine)
    {
      bool equals = false;
      if (Message == null && toExamine.Message == null)
      {
        equals = true;
      }
      else if (Message == null || toExamine.Message == null)
      {
        equals = false;
      }
      else if (this.SessionId == toExamine.SessionId && Message.TypeFullName.Equals(toExamine.Message.TypeFullName))
      {
        equals = true;
      }
      else
      {
        equals = false;
      }
      return equals;
    }

    public virtual int SessionId { get; }
    bool IQueueLegitimizable<UpdateManagerRequest>.Forfeits(UpdateManagerRequest toExamine)
    {
      return SatisfiesForfeitureStandard(toExamine);
    }
    bool IQueueLegitimizable<UpdateManagerRequest>.Duplicates(UpdateManagerRequest toExamine)
    {
      return SatisfiesEqualityStandard(toExamine);
    }
  }
}
