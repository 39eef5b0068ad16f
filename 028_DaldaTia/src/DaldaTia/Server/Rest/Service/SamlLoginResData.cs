/*
 * SAML login response holding a token, whose constructor maps the name x-auth-token onto the token
 * property.
 */
using System.Diagnostics.CodeAnalysis;

namespace DaldaTia.Server.Rest.Service
{
  [ExcludeFromCodeCoverage]

  public class SamlLoginResData : WJsonResData
  {
    public SamlLoginResData()
        : base()
    {
      this.MappedPropertyNames.Add("x-auth-token", "token");
    }
    public string token { get; set; }
  }
}
