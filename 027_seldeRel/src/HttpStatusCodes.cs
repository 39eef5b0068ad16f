/*
 * Classifies HTTP status codes. IsNetworkError returns true for a fixed list of fifteen codes in
 * the 3xx, 4xx and 5xx ranges and false for every other code, for example 200, 404 or 500.
 */
namespace seldeRel
{
  public static class HttpStatusCodes
  {
    public const int Unauthorized = 401;

    public static bool IsNetworkError(int nHttpStatusCode)
    {
      return (302 == nHttpStatusCode)
        || (303 == nHttpStatusCode)
        || (305 == nHttpStatusCode)
        || (307 == nHttpStatusCode)
        || (308 == nHttpStatusCode)
        || (401 == nHttpStatusCode)
        || (407 == nHttpStatusCode)
        || (408 == nHttpStatusCode)
        || (429 == nHttpStatusCode)
        || (450 == nHttpStatusCode)
        || (503 == nHttpStatusCode)
        || (504 == nHttpStatusCode)
        || (511 == nHttpStatusCode)
        || (598 == nHttpStatusCode)
        || (599 == nHttpStatusCode);
    }
  }
}
