/*
 * Locates a document's OneNote file on a configured fileshare and opens it in OneNote. The
 * fileshare root is read once in the constructor, which throws if that directory does not exist.
 * Open and WaitUntilSynced both search the subfolder named after the document's library, including
 * all nested folders. They look for a file name that GetDocumentFileName builds from the
 * description, followed by the file extension. Open requires exactly one match, while
 * WaitUntilSynced polls until at least one match appears.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class OneNoteFileshareDocument : FileshareDocument, IfOneNoteFileshareDocument
    {
        #region " Constructor "
        public OneNoteFileshareDocument(IfIWorkDocument iwDoc) : base(iwDoc)
        {
            _filesharePath = IWorkConfigure.OneNoteFilesharePath();
            if (!IWorkDirectory.Exists(_filesharePath))
            {
                throw new InvalidOperationException(LocalizableResources.IDS_ERROR_ONENOTE_FILESHARESETUP);
            }
        }
        #endregion " Constructor "

        #region " Properties "
        public IfIWorkDocument WorkDocument
        {
            get { return _iwDoc; }
        }
        #endregion " Properties "

        #region " Methods "
        public void Open()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());

            // check requested library
            IfIWorkDirectoryInfo library = IWorkDirectoryInfo.CreateInstance(Path.Combine(_filesharePath, WorkDocument.Library.Name));
            // A missing library folder throws an exception, whereas a missing file below only
            // shows the user a message.
            if (!library.Exists)
            {
                throw new InvalidOperationException($"library '{WorkDocument.Library.Name}' is not accessible on fileshare {_filesharePath}");
            }
            // check requested file
            string fileName = $"{this.GetDocumentFileName(WorkDocument)}.{WorkDocument.FileExtension}";
            IfIWorkFileInfo[] files = library.GetFiles(fileName, searchOption: SearchOption.AllDirectories);
            // When no file matches, the wait cursor is hidden if it is showing, an error is shown
            // to the user and the method returns without throwing.
            if (files == null || files.Length == 0)
            {
                if (CoAuthorWaitCursor.Active)
                {
                    CoAuthorWaitCursor.Hide();
                }
                IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_ONENOTE_FILENOTEXIST.Replace("%1", fileName), LocalizableResources.IDS_PRODUCT);
                return;
            }
            else if (files.Length > 1)
            {
                // More than one match across nested folders throws, because the file to open
                // cannot be chosen.
                throw new ArgumentOutOfRangeException($"ambiguous file name '{fileName}' on {_filesharePath}");
            }

            // Opens the folder holding the file and then navigates to the section file itself; the
            // inspector is disposed when the block ends.
            using (OneNoteInspector oneNoteInspector = new OneNoteInspector())
            {
                oneNoteInspector.Open(files[0].DirectoryName);
                oneNoteInspector.NavigateToSection(files[0].FullName);
            }
            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Builds the base file name. The description is cut to 100 characters, then every
        /// character that is invalid in a file name, plus comma and underscore, is replaced by a
        /// space. Example: "Plan_A, v2" becomes "Plan A  v2".
        /// </summary>
        protected string GetDocumentFileName(IfIWorkDocument iwDoc)
        {
            string filename = iwDoc.Description;
            if (filename.Length > 100)
            {
                filename = filename.Substring(0, 100);
            }
            Regex r = new Regex($"[{Regex.Escape(new string(Path.GetInvalidFileNameChars()))},_]");
            filename = r.Replace(filename, " ");
            return filename;
        }
        public bool WaitUntilSynced(int waitInSeconds)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod(), () => waitInSeconds);
            bool bRet = waitInSeconds <= 0;

            // check requested library
            IfIWorkDirectoryInfo library = IWorkDirectoryInfo.CreateInstance(Path.Combine(_filesharePath, WorkDocument.Library.Name));
            if (!library.Exists)
            {
                throw new InvalidOperationException($"library '{WorkDocument.Library.Name}' is not accessible on fileshare {_filesharePath}");
            }
            string fileName = $"{this.GetDocumentFileName(WorkDocument)}.{WorkDocument.FileExtension}";
            // Checks once a second for up to waitInSeconds; zero or negative returns true without
            // checking. Returns true as soon as the file is found.
            for (int i = 0; i < waitInSeconds; i++)
            {
                // Each pass sleeps before searching, so the first search happens after one second;
                // Refresh is called on the library before every search.
                Thread.Sleep(1000);
                library.Refresh();

                IfIWorkFileInfo[] files = library.GetFiles(fileName, searchOption: SearchOption.AllDirectories);
                if (files.Length != 0)
                {
                    bRet = true;
                    break;
                }
            }
            IWorkLogger.CallReturn(bRet);
            return bRet;
        }
        #endregion " Methods "

        #region " Factories "
        /// <summary>
        /// Replaceable factory whose default builds a new OneNoteFileshareDocument, so creating an
        /// instance can still throw when the fileshare root is missing.
        /// </summary>
        public static Func<IfIWorkDocument, IfOneNoteFileshareDocument> CreateInstance { get; set; } =
            ((IfIWorkDocument o) =>
            {
                return new OneNoteFileshareDocument(o);
            });
        #endregion " Factories "
    }
}
