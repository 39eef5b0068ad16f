/*
 * Reads and writes the link data that a document stores inside its own file. For legacy compound
 * files (.doc, .xls, .ppt), the data lives in a named OLE storage stream. For Office Open XML
 * packages, it is reached through WSCompoundDocument's link stream. Readers return the raw link
 * string, and ParseLinks splits it into partial documents using the IWL session, database and
 * document tags. ShouldUpdateLinks writes the document's "daldaTiaLink" property back into the
 * file after checking that the file exists and can be written.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Jaldenex.Worksite.Common.OLELink;
using IWINTERFACENAMESPACE = daldaTia.IWInterfaces;
using daldaTia.Utilities;
using NativeMethods = daldaTia.Utilities.NativeMethods;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwCommandUtilities
{
    public class WOLELinkManager : IWOLELinkManager
    {
        /// <summary>
        /// Name of the storage stream inside compound files that holds the link text.
        /// </summary>
        private const string IMFile_LINKS = "daldaTia_FileLinks";
        private readonly IWINTERFACENAMESPACE.IWDocument _wDoc;
        private readonly string _filePath;

        /// <summary>
        /// Looks the document up from the file path and keeps that path as the file to operate on.
        /// </summary>
        public WOLELinkManager(string strFileName)
        {
            _wDoc = WDocumentManager.GetWObjectFromPath(strFileName);
            _filePath = strFileName;
        }

        /// <summary>
        /// When no path is given, the document's FilePath is used. If the document has no FilePath,
        /// it receives the given path. If neither is set, both fall back to checkout_path. Note
        /// that this writes into the passed document object.
        /// </summary>
        public WOLELinkManager(IWINTERFACENAMESPACE.IWDocument doc, string strFileName = null)
        {
            _wDoc = doc;
            _filePath = strFileName;
            if (string.IsNullOrEmpty(_filePath))
            {
                _filePath = _wDoc.FilePath;
            }
            if(string.IsNullOrEmpty(_wDoc.FilePath))
            {
                if (string.IsNullOrEmpty(_filePath) && !string.IsNullOrEmpty(_wDoc.checkout_path))
                {
                    _filePath = _wDoc.FilePath = _wDoc.checkout_path;
                    return;
                }
                _wDoc.FilePath = _filePath;
            }
        }

        public IWINTERFACENAMESPACE.IWDocument MainDocument => _wDoc;

        /// <summary>
        /// Compound files are opened exclusively. For packages, an empty string is returned unless
        /// a known format and a non-empty value were found.
        /// </summary>
        public string GetLinksFromFile()
        {
            if (_wDoc.IsCompoundFile)           // .doc, .xls, .ppt family
            {
                return GetLinkFromCompoundFile(false);
            }
            else                                // .docx, .xlsx, .pptx, .docm, .xlsm, .pptm family
            {
                global::Jaldenex.Worksite.Common.OLELink.FileFormat format;
                var value = GetOpenXMLDocFileValues(out format);
                // Unknown is also what comes back when the file failed to open or is not an Open
                // XML package.
                if (format == global::Jaldenex.Worksite.Common.OLELink.FileFormat.Unknown || string.IsNullOrEmpty(value))
                    return string.Empty;

                return value;
            }
        }
        /// <summary>
        /// Used while the file is open in Word: compound files are read with a non-blocking mode,
        /// and packages are read through a shared stream.
        /// </summary>
        public string GetLinksFromOpenedWordFile()
        {
            if (_wDoc.IsCompoundFile)           // .doc, .xls, .ppt family
                return GetLinkFromCompoundFile(true);
            else
                return GetOpenedXMLDocFileValues(global::Jaldenex.Worksite.Common.OLELink.FileFormat.Word);
        }
        public string GetLinksFromOpenedExcelFile()
        {
            if (_wDoc.IsCompoundFile)           // .doc, .xls, .ppt family
                return GetLinkFromCompoundFile(true);
            else
                return GetOpenedXMLDocFileValues(global::Jaldenex.Worksite.Common.OLELink.FileFormat.Excel);
        }
        public string GetLinksFromOpenedPowerPointFile()
        {
            if (_wDoc.IsCompoundFile)           // .doc, .xls, .ppt family
                return GetLinkFromCompoundFile(true);
            else
                return GetOpenedXMLDocFileValues(global::Jaldenex.Worksite.Common.OLELink.FileFormat.PPT);
        }

        /// <summary>
        /// Returns null when the file holds no links. The raw link text is always returned through
        /// links.
        /// </summary>
        public IWINTERFACENAMESPACE.IWObjects GetLinkedPartialDocuments(out string links)
        {
            links = GetLinksFromFile();
            if (string.IsNullOrEmpty(links))
            {
                return null;
            }
            return ParseLinks(links);
        }
        /// <summary>
        /// Each check must pass in this order: a path exists, the link property is set, the file
        /// exists, and it is not read-only. Only then is the link written in the format the
        /// document uses.
        /// </summary>
        public bool ShouldUpdateLinks()
        {
            if(string.IsNullOrEmpty(_filePath))
                return false;

            if (_wDoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value == null)
                return false;

            if (FileUtil.FileExists(_filePath) != FileUtil.FileExistResult.fileExisted)
                return false;
            if (FileUtil.IsReadOnly(_filePath))
                return false;
            if (!_wDoc.IsCompoundFile)
            {
                return ModifyOpenXMLFile();
            }
            else
            {
                return WriteDaldaTiaStreamToCompoundFile();
            }
        }

        /// <summary>
        /// Returns the package's link stream only when it contains "BrivaVo" after its first
        /// character, matched case-sensitively. Otherwise it returns an empty string. The format is
        /// reported through lFileFormat.
        /// </summary>
        private string GetOpenXMLDocFileValues(out global::Jaldenex.Worksite.Common.OLELink.FileFormat lFileFormat)
        {
            bool fileOpened = false;
            WSCompoundDocument cpdDoc = null;
            lFileFormat = global::Jaldenex.Worksite.Common.OLELink.FileFormat.Unknown;
            try
            {
                cpdDoc = new WSCompoundDocument();
                cpdDoc.Open(_filePath, false);
                fileOpened = true;
                if (!cpdDoc.OpenXMLPackage)
                {
                    cpdDoc.Close();
                    fileOpened = false;
                    return string.Empty;
                }
                // Set only for real Open XML packages; every other path leaves Unknown.
                lFileFormat = cpdDoc.FileFormat;   // .docx/.xlsx/.pptx/.docm/.xlsm/.pptm/.dotm/.xltm/.potm/.dotx/.xltx/.potx
                string value = ((IWSLinkStream)cpdDoc)?.Stream;

                if (!string.IsNullOrEmpty(value)
                    && value.IndexOf("BrivaVo") > 0)
                    return value;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "ModifyOpenXMLFile");
            }
            finally
            {
                if (fileOpened && cpdDoc != null)
                    cpdDoc.Close();
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens the file with FileShare.ReadWrite, so it can be read while another application
        /// holds it open. Unlike GetOpenXMLDocFileValues, it returns the stream value even when the
        /// marker test fails, and the test here ignores letter case.
        /// </summary>
        private string GetOpenedXMLDocFileValues(global::Jaldenex.Worksite.Common.OLELink.FileFormat lFileFormat)
        {
            string value = string.Empty;
            bool fileOpened = false;
            WSCompoundDocument cpdDoc = null;
            try
            {
                using(Stream fileStream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    cpdDoc = new WSCompoundDocument();
                    cpdDoc.Open(fileStream, false, lFileFormat);
                    fileOpened = true;
                    value = ((IWSLinkStream)cpdDoc)?.Stream;

                    if (!string.IsNullOrEmpty(value)
                        && value.IndexOf("BrivaVo", StringComparison.OrdinalIgnoreCase) > 0)
                        return value;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "ModifyOpenXMLFile");
            }
            finally
            {
                if (fileOpened && cpdDoc != null)
                    cpdDoc.Close();
            }

            return value;
        }

        /// <summary>
        /// Opens the package with the flag true, unlike the readers, and assigns the document's
        /// link property to the link stream. Files that are not Open XML packages are closed right
        /// away.
        /// </summary>
        private bool ModifyOpenXMLFile()
        {
            bool res = false;
            bool fileOpened = false;
            WSCompoundDocument cpdDoc = null;
            try
            {
                cpdDoc = new WSCompoundDocument();
                cpdDoc.Open(_filePath, true);
                fileOpened = true;
                if (!cpdDoc.OpenXMLPackage)
                {
                    cpdDoc.Close();
                    fileOpened = false;
                    return false;
                }

                ((IWSLinkStream)cpdDoc).Stream = _wDoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "ModifyOpenXMLFile");
            }
            finally
            {
                if (fileOpened && cpdDoc != null)
                    cpdDoc.Close();
            }

            return res;
        }

        /// <summary>
        /// Link entries are separated by '*', and each entry's fields by '?'. Field 1 is the IWL
        /// string and field 2 is the link type, where "Y" sets AlwaysLatest. Entries with fewer
        /// than three fields, or whose IWL gives no ID, are skipped. An empty input returns an
        /// empty collection, not null.
        /// </summary>
        private static IWINTERFACENAMESPACE.IWObjects ParseLinks(string linkSources)
        {
            IWINTERFACENAMESPACE.IWObjects wObjs = new WObjects();
            if (string.IsNullOrEmpty(linkSources))
            {
                return wObjs;
            }
            var links = linkSources.Split('*');

            foreach (var str in links)
            {
                if (string.IsNullOrEmpty(str))
                    continue;
                var args = str.Split('?');
                if (args.Length >= 3)
                {
                    string iwl = args[1];
                    string linkType = args[2];
                    ParsingIWL(iwl, out string serverName, out string id);
                    if (!string.IsNullOrEmpty(id))
                    {
                        IWINTERFACENAMESPACE.IWPartialDocument wPartialDoc = new WPartialDocument(id, null, serverName); ;
                        if (string.Compare(linkType, "Y", StringComparison.OrdinalIgnoreCase) == 0)
                            wPartialDoc.AlwaysLatest = true;

                        wObjs.AddItem(wPartialDoc);
                    }
                }
            }
            return wObjs;
        }
        /*
		    IWL format:
		    "!session:<user>@<server>:<host> !database:<database>!document:<number>,<version> ";
		*/
        private static void ParsingIWL(string iwl, out string ServerName, out string id)
        {
            // A string without a session tag yields an empty server name and ID. Each tag's value
            // is the shortest text after the tag up to the next colon.
            ServerName = string.Empty;
            id = string.Empty;
            if (string.IsNullOrEmpty(iwl))
                return;

            var m = Regex.Match(iwl, @"!session:(.+?):");
            if (!m.Success)
                return;

            // The last group is the pattern's single capture group.
            ServerName = m.Groups[m.Groups.Count - 1].Value;
            string database = string.Empty;
            m = Regex.Match(iwl, @"!database:(.+?):");
            if (m.Success)
            {
                database = m.Groups[m.Groups.Count - 1].Value;
            }
            // Without a database match, the ID starts with an empty database.
            m = Regex.Match(iwl, @"!document:(.+?):");
            if (m.Success)
            {
                // The document value needs at least one comma; without one, reading index 1
                // throws, and nothing in this class catches it. The result takes the
                // "database!number.version" form that WIDManager parses.
                var strKeySplit = m.Groups[m.Groups.Count - 1].Value.Split(',');
                id = database + "!" + strKeySplit[0] + "." + strKeySplit[1];
            }
        }

        /// <summary>
        /// With blockNone, the storage is opened transacted with deny-none sharing, so a file
        /// another program holds open can still be read. Otherwise it is opened with exclusive
        /// sharing. It returns an empty string when the file or the stream is absent, or on any
        /// error.
        /// </summary>
        private string GetLinkFromCompoundFile(bool blockNone)
        {
            try
            {
                if (_wDoc == null || string.IsNullOrEmpty(_wDoc.FilePath))
                    return string.Empty;

                if (FileUtil.FileExists(_filePath) != FileUtil.FileExistResult.fileExisted)
                    return string.Empty;

                NativeMethods.STGM dwMode = blockNone ? (NativeMethods.STGM.TRANSACTED | NativeMethods.STGM.SHARE_DENY_NONE) : NativeMethods.STGM.SHARE_EXCLUSIVE;
                NativeMethods.StgOpenStorage(_filePath, null, dwMode, IntPtr.Zero, 0, out IStorage stg);
                if (null != stg)
                {
                    System.Runtime.InteropServices.ComTypes.IStream iStream = null;
                    try
                    {
                        // 0x10 is STGM_SHARE_EXCLUSIVE with read access; stream elements of a
                        // storage must be opened with exclusive sharing.
                        stg.OpenStream(IMFile_LINKS, IntPtr.Zero, 0x00000010, 0, out iStream);
                    }
                    catch
                    {
                        Log.Debug(_filePath + " does not contain any classic link.");
                    }
                    string linksInfo = string.Empty;
                    if (null != iStream)
                    {
                        long dlibMove = 0;
                        iStream.Seek(dlibMove, 0, IntPtr.Zero);
                        // Flag 1 is STATFLAG_NONAME, so no name string is allocated.
                        iStream.Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pStateStg, 1);
                        long size = pStateStg.cbSize;
                        // Keeps only the low 32 bits of the size. For example, 0x1_0000_0200 minus
                        // 0x1_0000_0000 leaves 0x200, which is 512 bytes.
                        long m = (size >> 32) << 32;
                        int siz = (int)(size - m);
                        IntPtr cb = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)));
                        byte[] bytes = new byte[siz + 1];
                        iStream.Read(bytes, bytes.Length, cb);
                        // Decoded as UTF-16LE, the same encoding WriteDaldaTiaStreamToCompoundFile
                        // uses when writing.
                        linksInfo = Encoding.Unicode.GetString(bytes);
                    }
                    ComUtil.ComRelease(iStream);
                    ComUtil.ComRelease(stg);

                    return linksInfo;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "GetLinkFromCompoundFile");
            }

            return string.Empty;
        } // end of private string GetLinkFromCompoundFile()

        /// <summary>
        /// Creates the link stream in a compound file when it does not exist. An existing stream is
        /// left unchanged.
        /// </summary>
        private bool WriteDaldaTiaStreamToCompoundFile()
        {
            if (!_wDoc.HasWorkSiteLink)
                return false;

            bool blRes = false;
            try
            {
                var iManLink = _wDoc.AdditionalProperties.ItemByName("daldaTiaLink").Value;
                if (string.IsNullOrEmpty(iManLink))
                    return false;

                Log.TraceEnter();
                // Read-write with exclusive sharing fails while another process has the file open.
                // The HRESULT is not checked; success is judged only by stg being non-null.
                NativeMethods.StgOpenStorage(
                    _filePath, null, NativeMethods.STGM.READWRITE | NativeMethods.STGM.SHARE_EXCLUSIVE, IntPtr.Zero, 0, out IStorage stg);
                if (null != stg)
                {
                    System.Runtime.InteropServices.ComTypes.IStream iStream = null;
                    try
                    {
                        // This open only tests whether the stream is already there; an exception
                        // means it is not.
                        stg.OpenStream(IMFile_LINKS, IntPtr.Zero, (uint)(NativeMethods.STGM.READ | NativeMethods.STGM.SHARE_EXCLUSIVE), 0, out iStream);
                    }
                    catch
                    {
                        //Profile doesn't exit, new a profile for it.
                    }
                    if (null == iStream)
                    {
                        stg.CreateStream(IMFile_LINKS, (uint)(NativeMethods.STGM.READWRITE | NativeMethods.STGM.SHARE_EXCLUSIVE),
                            0, 0, out iStream);
                        if (null != iStream)
                        {
                            byte[] b = Encoding.Unicode.GetBytes(iManLink);
                            iStream.Write(b, b.Length, IntPtr.Zero);
                        }
                        // Commit(0) is STGC_DEFAULT and flushes the newly created stream to the
                        // file.
                        stg.Commit(0);
                    }
                    ComUtil.ComRelease(iStream);
                    ComUtil.ComRelease(stg);
                    // True whenever the storage opened, whether or not a stream was created.
                    blRes = true;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.Debug, ex, "WriteDaldaTiaStreamToCompoundFile");
            }
            Log.TraceExit();

            return blRes;
        }
    }
}
