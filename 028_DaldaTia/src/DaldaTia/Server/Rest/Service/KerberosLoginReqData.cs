/*
 * Kerberos login request that adds a token and an application name to WJsonReqData.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace DaldaTia.Server.Rest.Service
{
  [ExcludeFromCodeCoverage]
  public class KerberosLoginReqData : WJsonReqData
  {
    public string kerberos_token { get; set; }

    public string application_name { get; set; }
  }
}
