// Optional settings of a request sent without the sign-in token
// (iClientV2.ExecuteHttpGetRequestWithoutToken); no caller sets any.
namespace daldaTia.Server.Rest.Service.Entities
{
  public class HTTPParameters
  {
  }
}
