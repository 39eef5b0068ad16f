/*
 * Password login request that adds a user ID, a password and an application name to the
 * WJsonReqData base.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace DaldaTia.Server.Rest.Service
{
  [ExcludeFromCodeCoverage]
  public class LoginReqData : WJsonReqData
  {
    public string user_id { get; set; }

    public string password { get; set; }

    public string application_name { get; set; }
  }
}
