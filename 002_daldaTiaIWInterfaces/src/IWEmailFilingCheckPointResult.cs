/*
 * Email filing counts, passable to IWFeatureCheckpoint.EmitOnComplete as its result.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWEmailFilingCheckpointResult : IWFeatureCheckpointResult
    {
        int FilingRequestCount { get; }
        int FiledEmailCount { get; }
    }
}
