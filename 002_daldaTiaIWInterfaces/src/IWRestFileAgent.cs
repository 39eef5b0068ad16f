/*
 * Disposable agent that downloads a file URL to a local path and returns success.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IWRestFileAgent : IDisposable
    {
        bool DownloadFile(string fileUrl, string localFilePath);
    }
}
