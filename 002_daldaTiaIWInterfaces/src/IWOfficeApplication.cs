/*
 * Declares a COM-visible, disposable host-application wrapper extending IWIntegratedApplication.
 * It adds file open and protection queries, opening, closing, printing, MRU removal, update-links
 * toggles and window access. Several members take a file name and report through a bool, so
 * callers must check the result rather than expect an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("9BC381CA-8537-4F8C-A7F2-7D75B4306D3D")]
    public interface IWOfficeApplication : IWIntegratedApplication, IDisposable
    {
        /// <summary>
        /// This is one of three IsFileOpened forms. The others are the inherited form with an out
        /// IWIntegratedDocument and the form below that adds checkProtectedFile.
        /// </summary>
        bool IsFileOpened(string fileName);
        bool IsFileOpened(string fileName, bool checkProtectedFile, out IWIntegratedDocument integratedDoc);
        bool IsFileProtected(string fileName);
        bool IsOperatingInsideOtherContainer();
        void EnableFileOpenOrInsert();
        bool PrintoutOpenedFile(string fileName);
        IWOfficeDocument ActiveDocument { get; }
        IntPtr GetActiveWindowHandle();
        /// <summary>
        /// includeProtectedFile appears here and in GetFileCount, in line with the
        /// checkProtectedFile option of IsFileOpened.
        /// </summary>
        IWOfficeDocument GetOfficeDocument(string fileName, bool includeProtectedFile);
        int GetFileCount(bool includeProtectedFile);

        bool CloseFile(string fileName);
        bool RemoveFromFileMRU(string fileName, bool deleteLocal);
        bool DisableUpdateLinksAtOpen();
        bool RestoreUpdateLinksAtOpen();
        string GetOpenedFullNameByName(string fileName);
        bool CanSupportOleLinking();
        bool Visible { get; }
        bool CanOpenDocument(string fullName);
        bool OpenDocument(string fullName);
    }
}
