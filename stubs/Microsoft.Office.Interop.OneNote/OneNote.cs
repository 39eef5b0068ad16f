// Plain stand-in for OneNote's Application automation object (OneNote is a Windows host, not
// here): the interface holds the members the co-authoring code calls; creating the object fails
// as when OneNote is not installed (class not registered), which the callers handle.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.OneNote
{
    public enum HierarchyScope { hsSelf = 0, hsChildren = 1, hsNotebooks = 2, hsSections = 3, hsPages = 4 }

    public enum CreateFileType { cftNone = 0, cftNotebook = 1, cftFolder = 2, cftSection = 3 }

    public enum PublishFormat { pfOneNote = 0, pfOneNote2007 = 1, pfOneNotePackage = 2, pfMHTML = 3, pfPDF = 4, pfXPS = 5, pfWord = 6, pfEMF = 7, pfHTML = 8, pfOneNote2010 = 9 }

    public interface Windows
    {
        int Count { get; }
    }

    public interface IApplication
    {
        Windows Windows { get; }
        void GetHierarchy(string bstrStartNodeID, HierarchyScope hsScope, out string pbstrHierarchyXmlOut);
        void GetHierarchyParent(string bstrObjectID, out string pbstrParentID);
        void OpenHierarchy(string bstrPath, string bstrRelativeToObjectID, out string pbstrObjectID, CreateFileType cftIfNotExist = CreateFileType.cftNone);
        void OpenPackage(string bstrPathPackage, string bstrPathDest, out string pbstrPathOut);
        void CloseNotebook(string bstrNotebookID, bool force = false);
        void NavigateTo(string bstrHierarchyObjectID, string bstrObjectID = "", bool fNewWindow = false);
        void SyncHierarchy(string bstrHierarchyID);
        void MergeSections(string bstrSectionSourceId, string bstrSectionDestinationId);
        void Publish(string bstrHierarchyID, string bstrTargetFilePath, PublishFormat pfPublishFormat = PublishFormat.pfOneNote, string bstrCLSIDofExporter = "");
    }

    public interface Application : IApplication
    {
    }

    public class ApplicationClass : Application
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public ApplicationClass()
        {
            throw new COMException("OneNote is not installed: class OneNote.Application is not registered.", REGDB_E_CLASSNOTREG);
        }

        // Not reached: no instance is ever made.
        public Windows Windows { get { throw new COMException(); } }
        public void GetHierarchy(string bstrStartNodeID, HierarchyScope hsScope, out string pbstrHierarchyXmlOut) { throw new COMException(); }
        public void GetHierarchyParent(string bstrObjectID, out string pbstrParentID) { throw new COMException(); }
        public void OpenHierarchy(string bstrPath, string bstrRelativeToObjectID, out string pbstrObjectID, CreateFileType cftIfNotExist = CreateFileType.cftNone) { throw new COMException(); }
        public void OpenPackage(string bstrPathPackage, string bstrPathDest, out string pbstrPathOut) { throw new COMException(); }
        public void CloseNotebook(string bstrNotebookID, bool force = false) { throw new COMException(); }
        public void NavigateTo(string bstrHierarchyObjectID, string bstrObjectID = "", bool fNewWindow = false) { throw new COMException(); }
        public void SyncHierarchy(string bstrHierarchyID) { throw new COMException(); }
        public void MergeSections(string bstrSectionSourceId, string bstrSectionDestinationId) { throw new COMException(); }
        public void Publish(string bstrHierarchyID, string bstrTargetFilePath, PublishFormat pfPublishFormat = PublishFormat.pfOneNote, string bstrCLSIDofExporter = "") { throw new COMException(); }
    }
}
