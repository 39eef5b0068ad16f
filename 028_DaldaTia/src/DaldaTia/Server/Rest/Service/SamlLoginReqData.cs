/*
 * SAML login request that adds a token, an application name, a persona and a password to
 * WJsonReqData.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace DaldaTia.Server.Rest.Service
{
  [ExcludeFromCodeCoverage]
  public class SamlLoginReqData : WJsonReqData
  {
    public string saml_token { get; set; }
    public string application_name { get; set; }
    public string persona { get; set; }
    public string password { get; set; }

    /// <summary>
    /// Returns false whatever property name is passed, so no property is treated differently.
    /// </summary>
    protected override bool IsBlankJsonPropertyAllowed(string propertyName)
    {
      return false;
    }
  }
}
