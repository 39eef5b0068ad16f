/*
 * Feature checkpoint result that carries a read-only flag saying whether an upload is required.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWSyncOfflineOnStartupCheckpointResult : IWFeatureCheckpointResult
    {
        Boolean UploadRequired { get; }
    }
}
