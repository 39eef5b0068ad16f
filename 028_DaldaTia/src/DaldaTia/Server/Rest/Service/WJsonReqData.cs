// Base of the REST request bodies (LoginReqData, KerberosLoginReqData, SamlLoginReqData). Only the
// member the bodies override is here.
namespace DaldaTia.Server.Rest.Service
{
  public abstract class WJsonReqData
  {
    /// <summary>
    /// Whether a property may be sent blank; a body overrides it to refuse blank fields.
    /// </summary>
    protected virtual bool IsBlankJsonPropertyAllowed(string propertyName)
    {
      return true;
    }
  }
}
