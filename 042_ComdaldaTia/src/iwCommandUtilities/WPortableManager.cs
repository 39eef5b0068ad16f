using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwCommandUtilities
{
    [Guid("8D21B271-1811-43E9-863C-C8E52CB5FEF4")]
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WPortableManager")]
    public class WPortableManager
    {
        private const int MAX_FULLNAME        = 25 * 8 + 18; // Files::MAX_FULLNAME
        private const int MAX_WORK_PATH       = MAX_FULLNAME - 28; // Folders::MAX_WORK_PATH


        /// <summary>
        /// Whether work folder has UNLOAD yet document.
        /// Should not find those files which inside paperless.
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        public static bool HasUnloadedDocument(IWOptions wOptions, string[] filters, string[] excludedFiles)
        {
            Log.TraceEnter(0);

            string strWFolder = SysWorkFolder.DocumentRoot;
            List<string> _filters = new List<string>();
            if (filters != null)
                _filters.AddRange(filters);

            bool has = HasUnloadedDocument(wOptions, new DirectoryInfo(strWFolder), _filters, excludedFiles);

            Log.TraceExit(has.ToString(), 0);

            return has;
        }

        /// <summary>
        /// Whether contains the files which are changed but not be unload yet.
        /// true if contains
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="folder"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        protected static bool HasUnloadedDocument(IWOptions wOptions, DirectoryInfo folder, List<string> filters, string[] excludedFiles)
        {
            // Comparer reverses CompareTo, so Values run newest first; equal timestamps never
            // compare as 0, so files sharing a time are all kept instead of Add throwing on a
            // duplicate key.
            SortedList<DateTime, string> _recentFileList = new SortedList<DateTime, string>(new DuplicatedKeyComparer<DateTime>());
            // Scans only files passing ShouldHandleLocalFile for the last 30 days, every subfolder
            // deep, before any document lookup.
            RecursiveGetRecentFiles(folder, _recentFileList, 30, filters);
            if (!folder.Exists)
                return false;

            // At most 50 resolved documents are inspected, newest first; paths with no document
            // profile do not count toward the limit.
            int _count = 50;
            foreach (string path in _recentFileList.Values)
            {
                // Throws if excludedFiles is null; callers must pass an array, possibly empty.
                // Comparison ignores case, as Windows paths do.
                if (excludedFiles.Contains(path, StringComparer.OrdinalIgnoreCase)) // filters avoid calling GetWDocument() for too much files
                    continue;

                IWDocument wDoc = WDocProfileManager.GetWDocumentFromPath(path);
                if (wDoc != null)
                {
                    // A document counts as unloaded only when not open elsewhere, so a file still
                    // being edited does not trigger the prompt.
                    if ((wDoc.IsVirtual || wDoc.IsCheckedOut || IsDocumentModified(wDoc, wOptions)) && !FileUtil.IsInUse(wDoc.FilePath))
                    {
                        Log.Debug($"found unloaded offline document {wDoc.FilePath}", 0);
                        return true;
                    }

                    // Counted only after a real document was checked, so 50 profiled files are
                    // examined even when many unprofiled ones are mixed in.
                    if (--_count == 0)
                        break;
                }
            }
            return false;
        }


        /// <summary>
        /// Get recent modified file paths.
        /// Will fitler out some files according to filters and modified time.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="result"></param>
        /// <param name="lNumberOfDays"></param>
        /// <param name="includeFilter"></param>
        protected static void RecursiveGetRecentFiles(DirectoryInfo parent, SortedList<DateTime, string> result, long lNumberOfDays, List<string> includeFilter)
        {
            if (!parent.Exists)
                return;

            DateTime now = DateTime.Now;

            FileInfo[] fileInfos = parent.GetFiles();
            foreach (FileInfo fileInfo in fileInfos)
            {
                if (FileUtil.ShouldHandleLocalFile(fileInfo, true, includeFilter, lNumberOfDays, now))
                {
                    // Keys each file by the later of creation and write time; a copied file can
                    // have creation newer than last write, e.g. created today, written last week,
                    // sorts as today.
                    if (DateTime.Compare(fileInfo.CreationTime, fileInfo.LastWriteTime) <= 0)
                        result.Add(fileInfo.LastWriteTime, fileInfo.FullName);
                    else
                        result.Add(fileInfo.CreationTime, fileInfo.FullName);
                }
            }

            DirectoryInfo[] subDirectoryInfos = parent.GetDirectories();
            foreach (DirectoryInfo subDirectoryInfo in subDirectoryInfos)
                RecursiveGetRecentFiles(subDirectoryInfo, result, lNumberOfDays, includeFilter);
        }

        // Check wDoc if local modified or not
        // true if modified
        public static bool IsDocumentModified(IWDocument wDoc, IWOptions wOptions)
        {
            return WDocumentManager.IsWorkSiteFileModified(wDoc, wOptions, false);
        }


        public enum PortableDocumentType
        {
            Unknown,
            OnlineDocument,
            OfflineNewDocument,
            OfflineNewVersion,
            // Names other parts use: aliases of the members above, and the shared checkout,
            // supplemental and layout kinds, which GetPortableDocumentType never gives.
            New = OfflineNewDocument,
            NewDocument = OfflineNewDocument,
            NewVersion = OfflineNewVersion,
            NewDocumentVersion = OfflineNewVersion,
            UnmodifiedDocument = OnlineDocument,
            OnlineCheckedOut = OnlineDocument,
            PortableCheckout = OnlineDocument,
            SharedPortableCheckout = 4,
            Supplemental = 5,
            Layout = 6,
            PDT_DOCUMENT = 7,
            PDT_COMMUNITY = 8,
        }

        public static PortableDocumentType GetPortableDocumentType(IWDocument wDoc)
        {
            // Null input is Unknown rather than an error, so IsPortableDocument returns false for
            // it.
            if (wDoc == null)
                return PortableDocumentType.Unknown;

            string sID = string.Empty;
            // Virtual documents are classified by VirtualID; real ones only when their database is
            // exactly "offline" (case-sensitive here), otherwise online.
            if (wDoc.IsVirtual)
                sID = wDoc.VirtualID;
            else if (wDoc.Database == "offline")
                sID = wDoc.ID;
            else
                return PortableDocumentType.OnlineDocument;

            if (!string.IsNullOrEmpty(sID))
            {
                // Case-insensitive; version number 0 means a brand new offline document.
                if (string.Compare(sID, "offline!0.0", true) == 0) // offline!0.0
                    return PortableDocumentType.OfflineNewDocument;
                else
                {
                    // Builds ^offline!\d+\.0$, so "offline!22.0" matches, while "offline!22.1" or
                    // "offline!x.0" fall through to Unknown.
                    string strPattern = string.Format("^{0}$", "offline!#.0".Replace("#", "\\d+").Replace(".", "\\."));
                    if (Regex.IsMatch(sID, strPattern, RegexOptions.IgnoreCase)) // offline!#.0, e.g. offline!22.0
                        return PortableDocumentType.OfflineNewVersion;
                }
            }

            return PortableDocumentType.Unknown;
        }

        /// <summary>
        /// Whether workspace is portable workspace.
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        public static bool IsPortableWorkspace(IWWorkspace workspace)
        {
            if (workspace == null)
                return false;

            // Case-insensitive exact match; a null ID compares unequal and returns false.
            if (string.Compare(workspace.ID, "offline!0", true) == 0)
                return true;

            return false;
        }

		public static bool IsPortableWorkspace(string wID)
		{
			if (string.Compare(wID, "offline!0", true) != 0)
				return false;

			return true;
		}

		/// <summary>
		/// Whether document is portable document.
		/// True if the document is offline document or new virtual document.
		/// </summary>
		/// <param name="wDoc"></param>
		/// <returns></returns>
		public static bool IsPortableDocument(IWDocument wDoc)
        {
            PortableDocumentType dType = GetPortableDocumentType(wDoc);
            switch (dType)
            {
                case PortableDocumentType.OfflineNewDocument:
                case PortableDocumentType.OfflineNewVersion:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Try to find if there is local file which is portable version content of wDoc.
        /// Always return the first document.
        /// return empty if there is none.
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        public static string FindFirstOfflineNewVersion(IWDocument wDoc, IWOptions wOptions)
        {
            string folder = SysWorkFolder.DocumentRoot;
            // Matches names containing "(<DocNum>.0)." anywhere in the document root tree, e.g.
            // DocNum 22 matches "report(22.0).docx".
            string pattern = string.Format("*({0}.0).*", wDoc.DocNum);

            // Throws if the document root does not exist; search covers all subfolders.
            string[] files = Directory.GetFiles(folder, pattern, SearchOption.AllDirectories);
            if (files == null || files.Length == 0)
                return string.Empty;

            // shortcut file might be created but not deleted during a portability operation
            string path = string.Empty;
            foreach (string file in files)
            {
                // Ignore temporary shortcut file
                // Sometimes shortcut file could not be deleted during document holid offline process since the file is still with being-accessed status.
                if (FileUtil.IsTempFile(file))
                    continue;

                path = file;
                break;
            }
            return path;
        }




        /// <summary>
        /// A Comparer for both SortedList/SortedDictionary which would have dulicated keys.
        /// </summary>
        internal class DuplicatedKeyComparer<Tkey> : IComparer<Tkey> where Tkey : IComparable
        {
            public int Compare(Tkey x, Tkey y)
            {
                // Arguments swapped so larger keys sort first; returning 1 on equality breaks
                // Comparer symmetry, so lookups by key never find an entry, only insertion and
                // enumeration are meaningful.
                int result = y.CompareTo(x);

                if (result == 0)
                    return 1;   // Treat key as greater.
                else
                    return result;
            }
        }
    }
}
