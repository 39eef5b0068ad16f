/*
 * Feature checkpoint result that also exposes the current server.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWSwitchServerCheckpointResult : IWFeatureCheckpointResult
    {
        IWDaldaTiaServer CurrentServer { get; }
    }
}
