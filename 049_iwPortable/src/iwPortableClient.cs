namespace iwPortable
{
    /// <summary>
    /// Client record of the offline data. Clients are not kept offline, so the client list is
    /// always empty.
    /// </summary>
    public class iwPortableClient
    {
    }
}
