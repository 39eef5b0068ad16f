namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Base of the results a feature checkpoint reports on completion (EmitOnComplete). The
    /// feature-specific results extend it; its ToString appears in the checkpoint log line.
    /// </summary>
    public interface IWFeatureCheckpointResult
    {
    }
}
