/*
 * Declares COM-visible checks for whether a file is open, looked up either by name or by
 * IWDriveDocument source. Each check hands back the matching IWIntegratedDocument through an out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("6C118C70-3CC3-48D5-AD51-78D5105F9805")]
    public interface IWIntegratedApplication
    {
        bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc);
        bool IsFileOpenedBySource(IWDriveDocument wSource, bool validateSourceFileOpened, out IWIntegratedDocument integratedDoc);

        bool ReleaseComObject { get; set; }
    }
}
