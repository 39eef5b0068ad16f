namespace daldaTia.iwObjects
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Asks the agent to offer a restart
    /// </summary>
    [DataContract]
    public class WIPCRestartRequest : WIPCActivity
    {
    }
}
