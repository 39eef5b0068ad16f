/*
 * Holds a user ID and password as plain strings; Newtonsoft.Json uses these property names as JSON
 * keys unchanged.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace DaldaTia.Server.Rest.Service
{
  [ExcludeFromCodeCoverage]
  public class Credential
  {
    public string user_id { get; set; }
    public string password { get; set; }
  }
}
