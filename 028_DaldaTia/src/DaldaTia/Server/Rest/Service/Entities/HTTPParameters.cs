// Optional settings of a request sent without the sign-in token
// (iClientV2.ExecuteHttpGetRequestWithoutToken); no part shipped it and no caller sets any.
namespace daldaTia.Server.Rest.Service.Entities
{
  public class HTTPParameters
  {
  }
}
