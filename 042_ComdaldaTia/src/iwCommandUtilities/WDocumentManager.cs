/*
 * Builds and parses the local file names, paths and text snippets that stand for managed
 * documents, and decides whether a local file still matches its document profile. GetFormatByType
 * picks a format string from a user option or a built-in default and turns named {imProfile...}
 * placeholders into numeric ones. GetFormattedString then fills each numeric placeholder with the
 * document attribute whose enum value has that number. GetDocumentFullPath, the web-download
 * helpers and the link-file helpers place such a name in a folder, shortening the description so
 * the path fits a length cap. GetDescriptionFromFileName reverses the file-name format, and the
 * modification checks compare its result, the extension, timestamps and an optional hash with the
 * stored profile. All members are static and keep no mutable state of their own; they do create
 * folders and change some document objects in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// The attributes expose the class to COM under a fixed GUID and ProgID and ask for no
    /// generated class interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("3AAC8480-8822-4582-87F2-DD580283E050")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Com.daldaTia.iwCommandUtilities.WDocumentManager")]
    public static class WDocumentManager
    {
        private const string OLD_CONFIG_FILE = "goDriveSettings.config";                    //old config file name
        private const string OLD_CONFIG_FILE_BK = "goDriveSettingsBK.config";               //used by 8.3 update to back up old config file
        /// <summary>
        /// Name of the additional property that ShouldCheckin reads; a value of "true" or "Y", in
        /// any case, stops the check-in on close.
        /// </summary>
        private const string KEYNAME_SHOULDNOTBECHECKEDIN = "NOCHECKINONCLOSE";
        // format for Preview files
        private const string THUMBNAIL_FORMAT = "{0}-{1}({2}!{3}).png";

        // format for external link file, which is used for linking word document to external application
        private const string NRL_FORMAT =
            "{0}\r\n!nrtdms:0:!session:{1}:!database:{2}:!document:{3},{4}:\r\n[Version]\r\nLatest={5}";

        /// <summary>
        /// The same link text as NRL_FORMAT without the [Version] section; it is chosen when the
        /// link level passed to GetFormattedNRLFileContent is neither 1 nor 0.
        /// </summary>
        private const string NRL_FORMAT_NO_VERSION =
            "{0}\r\n!nrtdms:0:!session:{1}:!database:{2}:!document:{3},{4}:\r\n";

        // default formats for file caption
        private const string DEFAULT_CAPTION_FORMAT = @"#{1}v{2}<{0}> - {3}";

        // default formats for filename
        private const string DEFAULT_FILENAME_FORMAT = @"{3}({1}.{2}).{82}";
        /// <summary>
        /// File-name format without the bracketed number part; it is also the built-in fallback for
        /// IW_WebDownloadFileFormat.
        /// </summary>
        private const string NONUMBER_FILENAME_FORMAT = @"{3}.{82}";

        // default format for footer
        private const string DEFAULT_FOOTER_FORMAT = @"#{1}v{2}<{0}> - {3}";

        // default format for filename size
        private const string DEFAULT_FILENAMESIZE_FORMAT = @"{3}.{82} (13)";

        // default format for file compare title
        private const string DEFAULT_FILECOMPARE_FORMAT = @"#{1}v{2}<{0}> - {3}";

        // default format for msg
        private const string DEFAULT_MSG_FORMAT = @"{3} ({1}v{2})";

        // default formats for offline new document filename
        private const string DEFAULT_OFFLINE_NEWDOC_FORMAT = @"<%offline%> - {3}";

        // default formats for offline new version filename
        private const string DEFAULT_OFFLINE_NEWVER_FORMAT = @"#{1}v{2}+<%offline%> - {3}";

        // default formats for backstage file listing
        private const string DEFAULT_BACKSTAGE_FILE_SHORTCUT_FORMAT = @"{3}";
        /// <summary>
        /// Built-in backstage name line. The detail line below separates its fields with " | ", and
        /// GetFormattedString removes a placeholder together with the " | " after it when the
        /// attribute has no value.
        /// </summary>
        private const string DEFAULT_BACKSTAGE_FILE_FORMAT1 = @"{3}.{82}";
        private const string DEFAULT_BACKSTAGE_FILE_FORMAT2 = @"| v{2} | #{1} | {5} | {10} | {13}";

        // default formats for attachment filename
        private const string DEFAULT_ATTACHMENT_FILE_FORMAT = @"{3}({1}.{2}).{82}";

        // default formats for version filename
        private const string DEFAULT_VERSIONFILENAME_FORMAT = @"{3}(v{2}).{82}";

        /// <summary>
        /// Cap on total path length used when a description is shortened in InternalGetFileFullName
        /// and GetWebDownloadsFullPath. IsFileMetadataChanged treats a path of exactly this length
        /// as one that may hold a shortened description.
        /// </summary>
        private const Int32 MAX_FULLNAME = 218;
        #region Doc File Name

        /// <summary>
        /// get original file description from file path.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetDescriptionFromFileName(string fileName, IWOptions wOptions)
        {
            // Recovers the description by reading the file-name format. It finds the description
            // placeholder and takes the first non-blank character after it as the opening
            // separator. For "(" or "[" it also takes the matching closing bracket and, as the
            // number/version separator, the first literal character between them. With a format
            // such as "{3}({1}.{2}).{82}" that gives "(", ")" and ".", so "Contract
            // draft(1234.5).docx" yields "Contract draft". "Notes(draft).docx" keeps
            // "Notes(draft)" because "draft" is not numeric.
            Log.TraceEnter();

            StringBuilder sb = new StringBuilder();
            string description = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    Log.TraceExit();
                    return string.Empty;
                }

                // The same option drives the names that GetDocumentFullPath produces, so parsing
                // follows whatever naming the user configured.
                string cFormat = GetFormatByType(wOptions, IWEnumCaptionFormatType.IW_FileNameFormat, string.Empty);

                //get file name
                //
                description = FileUtil.GetFileNameWithoutExtension(fileName);
                // A name that is blank after trimming gives an empty result.
                description = description?.Trim();

                if (string.IsNullOrEmpty(description))
                {
                    Log.TraceExit();
                    return string.Empty;
                }

                //check document number('doc number'), version ('v') and doc extension (such as '.doc').
                string strProfileDesc = "{imProfileDescription}";
                // The named placeholder is preferred; {3} is the numeric position this code treats
                // as the description when the named one is absent.
                int pos = cFormat.IndexOf(strProfileDesc);
                if (pos < 0)
                {
                    strProfileDesc = @"{3}";
                    pos = cFormat.IndexOf(strProfileDesc);
                }

                //find pattern of front end separator, 
                string strSeparatorFront = string.Empty;

                string strDocNumEndSeparator = string.Empty;
                string strDocNumSettings = string.Empty;
                string strDocNumLeadingZero = string.Empty;

                int endLoc = -1;

                if (pos >= 0)
                {
                    string strDelimeter = string.Empty;
                    string strChar = string.Empty;

                    //adjust to char next with found char
                    pos += strProfileDesc.Length;
                    // Reads the first non-blank character after the description placeholder; pos
                    // ends one past it, so it points at the next format character.
                    if (pos < cFormat.Length)
                    {
                        strChar = cFormat.Substring(pos++, 1);
                    }

                    while (string.IsNullOrWhiteSpace(strChar) && pos < cFormat.Length)
                    {
                        strChar = cFormat.Substring(pos++, 1);
                    }

                    if (string.IsNullOrEmpty(strSeparatorFront))
                    {
                        strSeparatorFront = strChar;
                    }

                    if (!string.IsNullOrEmpty(strSeparatorFront))
                    {
                        //looking for doc number
                        if (strChar == "(" || strChar == "[")
                        {
                            // Only a bracketed number part gets a closing separator and inner
                            // separator; any other separator leaves strDocNumEndSeparator empty,
                            // which stops the parse loop at its first test.
                            if (strChar == "(")
                            {
                                // The search for the closing bracket starts after the first
                                // character inside the brackets. For "{3}({1}.{2})..." the
                                // settings taken are "{1}.{2}".
                                endLoc = cFormat.IndexOf(")", pos + 1);
                                strDocNumEndSeparator = ")";
                            }
                            else
                            {
                                endLoc = cFormat.IndexOf("]", pos + 1);
                                strDocNumEndSeparator = "]";
                            }

                            if (endLoc > 0)
                            {
                                strDocNumSettings = cFormat.Substring(pos, endLoc - pos);
                            }
                            string strSettingProp = strDocNumSettings;

                            if (!string.IsNullOrEmpty(strSettingProp))
                            {
                                // Leading {..} placeholders in the settings are skipped, and the
                                // first literal character left becomes the number/version
                                // separator. For "{1}.{2}", "{1}" is skipped and "." is taken; a
                                // "{" with no closing "}" ends the search with no separator.
                                while (string.IsNullOrEmpty(strDocNumLeadingZero) && !string.IsNullOrEmpty(strSettingProp))
                                {
                                    strDelimeter = strSettingProp.Substring(0, 1);
                                    if (strDelimeter == "{")
                                    {
                                        endLoc = strSettingProp.IndexOf("}");
                                        if (endLoc > 0)
                                        {
                                            strSettingProp = strSettingProp.Substring(endLoc + 1);
                                            continue;
                                        }
                                        break;
                                    }
                                    strDocNumLeadingZero = strDelimeter;
                                    break;
                                }
                            }
                        }
                    }

                    // The character right after the separator is appended unless a placeholder
                    // starts there. With "{3} - {1}" the separator grows from "-" to "- ", while
                    // with "({1}" it stays "(".
                    strChar = pos < cFormat.Length ? cFormat.Substring(pos, 1) : "";
                    if (strChar != "{" && !string.IsNullOrEmpty(strSeparatorFront))
                    {
                        strSeparatorFront += strChar;
                    }
                }

                // Only the last occurrence of the separator starts the parsed tail; everything
                // before it, including earlier brackets, is kept as description.
                int startLoc = description.LastIndexOf(strSeparatorFront);
                if (startLoc < 0)
                {
                    sb.Append(description);
                }
                else
                {
                    sb.Append(description.Substring(0, startLoc));
                    description = description.Substring(startLoc);

                    string strLastDescription = string.Empty;
                    while (!string.IsNullOrEmpty(description))
                    {
                        // Without a closing separator (a non-bracket format) the loop stops at
                        // once and the text from the last separator on is dropped, so "{3} - {1}"
                        // turns "Memo - 1234" into "Memo ". The second test ends the loop when a
                        // pass made no progress.
                        if (string.IsNullOrEmpty(strDocNumEndSeparator) || strLastDescription == description)
                        {
                            break;
                        }
                        strLastDescription = description;

                        // Text before the next separator is description; the rest is cut so the
                        // separator sits at index 0.
                        startLoc = description.IndexOf(strSeparatorFront);
                        if (startLoc < 0)
                        {
                            sb.Append(description);
                            break;
                        }
                        else if (startLoc > 0)
                        {
                            sb.Append(description.Substring(0, startLoc));
                            description = description.Substring(startLoc); //strSeparateFront at first location
                            startLoc = 0;
                        }

                        // An opening separator with no closing one is kept verbatim and ends the
                        // parse.
                        endLoc = description.IndexOf(strDocNumEndSeparator, startLoc);
                        if (endLoc < 0)
                        {
                            sb.Append(description);
                            break;
                        }
                        else
                        {
                            //found format rule of this desc
                            String strNumDesc = description.Substring(startLoc, endLoc - startLoc + 1);
                            if (!string.IsNullOrEmpty(strNumDesc))
                            {
                                // A bracket part counts as number and version only when both sides
                                // of the inner separator are numeric. "(1234.5)" splits into
                                // "1234" and "5" and is removed, while "(v2.final)" is kept. The
                                // removal uses Replace, so every equal occurrence in the remaining
                                // text goes before the next pass.
                                if (!string.IsNullOrEmpty(strDocNumLeadingZero) && strNumDesc.IndexOf(strDocNumLeadingZero) >= 0)
                                {
                                    int iSep = strNumDesc.IndexOf(strDocNumLeadingZero);
                                    String strDocNumDesc1 =
                                        strNumDesc.Substring(1, iSep - 1); //exclude strSeparatorFront
                                    String strDocNumDesc2 = strNumDesc.Substring(iSep + 1, strNumDesc.Length - iSep - 2);
                                    // exclude strDocNumEndSeparator

                                    if (FileUtil.IsNumeric(strDocNumDesc1) && FileUtil.IsNumeric(strDocNumDesc2))
                                    {
                                        //might be doc number and version infomration
                                        //exclude it from original file name.
                                        description = description.Replace(strNumDesc, string.Empty);
                                        continue;
                                    }
                                }

                                //get described string
                                sb.Append(strNumDesc);
                                // The bracketed text stays part of the description, and parsing
                                // continues after its closing separator.
                                description = description.Substring(endLoc + 1);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown; the caller gets the description built up to
                // the failure.
                WProdCloudLog.PublishException(ExceptionType.GENERAL, e, "GetDescription: " + fileName);
            }

            Log.TraceExit("return : " + sb + " for " + fileName);

            return sb.ToString();
        }

        /// <summary>
        /// get full name of Document from WorkSpace folder.
        /// The length of file path should NOT be larger than 259 bytes. 
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="wOptions"></param>
        /// <param name="isTempPath"></param>
        /// <returns></returns>
        public static string GetDocumentFullPath(IWDocument Doc, IWOptions wOptions, bool isTempPath = false,
            bool ignoreExistingFile = false)
        {
            // Returns an empty string for a null document or an empty formatted name. Folder
            // choice, reuse of an existing file and length trimming all happen in
            // InternalGetFileFullName.
            if (Doc == null)
            {
                return string.Empty;
            }

            Log.TraceEnter();

            string cFormat = GetFormattedFileName(Doc, wOptions, IWEnumCaptionFormatType.IW_FileNameFormat);

            if (string.IsNullOrEmpty(cFormat))
            {
                Log.TraceExit();
                return string.Empty;
            }

            string fullPath = InternalGetFileFullName(Doc, cFormat, wOptions, isTempPath, ignoreExistingFile);

            Log.TraceExit($"return : {fullPath}");

            return fullPath;
        }

        /// <summary>
        /// Desktop will help create the file name by its formats settings
        /// 
        /// The length of file path should NOT be larger than 259 bytes. 
        /// 
        /// To make program compatible with std original goDrive clients,
        /// we should check existence of file with document numbe + version number; if existing, return it.
        /// 
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="strFileName"></param>
        /// <param name="wOptions"></param>
        /// <param name="isTempPath"></param>
        /// <returns></returns>
        public static string InternalGetFileFullName(IWDocument Doc, string strFileName, IWOptions wOptions,
            bool isTempPath = false, bool ignoreExistingFile = false)
        {
            // Picks the folder and reuses an existing local copy when one is found. Otherwise it
            // appends the sanitized name, shortening the description when the path would exceed
            // MAX_FULLNAME. Unlike the wrappers, a null document or empty name throws.
            if (Doc == null)
            {
                throw new ArgumentNullException("Doc");
            }

            if (string.IsNullOrEmpty(strFileName))
            {
                throw new ArgumentNullException("strFileName");
            }

            string retPath = string.Empty;
            // Temp paths go to a "Recent" folder under GetTempWorkFolder; other documents go to
            // their workspace folder. The folder is created if missing, so callers can write to
            // the returned path directly.
            if (isTempPath)
            {
                retPath = isTempPath ? GetTempWorkFolder() + "Recent" : SysWorkFolder.DocumentRoot;
                if (string.IsNullOrEmpty(retPath))
                {
                    Log.Debug("file path is blank");
                    return string.Empty;
                }
            }
            else
            {
                retPath = WWorkspaceProfileManager.FormWorkspacePath(Doc);
            }

            if (!Directory.Exists(retPath))
            {
                Directory.CreateDirectory(retPath);
            }

            // A trailing separator is needed because the name is appended by plain concatenation
            // below.
            if (!retPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                retPath += Path.DirectorySeparatorChar;
            }

            //Try to find document by doc number and version number
            if (!isTempPath && !Doc.IsVirtual && !ignoreExistingFile)
            {
                // The lookup ignores the description, so for document 1234 version 5 any file
                // ending in "(1234.5).docx" is returned as it is, and no length trimming applies
                // to it. Virtual documents, temp paths and calls with ignoreExistingFile skip this
                // lookup.
                string search = $"({Doc.DocNum}.{Doc.VersionNumber}).{Doc.DocExtension}";
                var filePaths = Directory.GetFiles(retPath.TrimEnd('\\'), "*" + search);
                if (filePaths.Length > 0)
                {
                    for (int i = 0; i < filePaths.Length; i++)
                    {
                        // Names starting with "~$" are skipped; the first other match is returned.
                        if (!Path.GetFileName(filePaths[i]).StartsWith("~$"))
                        {
                            return filePaths[i];
                        }
                    }
                }
            }

            // Any folder part in the caller's name is discarded; only the file name goes under
            // retPath.
            strFileName = Path.GetFileName(strFileName);

            // Trimming cuts only the description and keeps the format's additions and the
            // extension. With a 150-character folder, an 80-character description, "(1234.5)" and
            // ".docx", the total is 243, over 218. The description therefore keeps 218 - 150 - 8 -
            // 5 = 55 characters, and the resulting path is exactly 218 long.
            if (retPath.Length + strFileName.Length > MAX_FULLNAME)
            {
                string formattedAdditional = FileUtil.GetExtension(strFileName);
                string descriptionWithFormat = Path.GetFileNameWithoutExtension(strFileName);
                Log.Debug($"descriptionWithFormat : {descriptionWithFormat}");
                // The description is parsed with null options, so it uses the file-name format
                // GetFormatByType resolves without options. What remains of the stem after
                // removing it is taken as the format's added text.
                string descriptionWithoutFormat = GetDescriptionFromFileName(strFileName, null);
                var formattedAdditionalWithoutFormatted =
                    descriptionWithFormat.Replace(descriptionWithoutFormat, string.Empty);

                Log.Debug(
                    $"descriptionWithoutFormat : {descriptionWithoutFormat}, formattedAdditional : {formattedAdditionalWithoutFormatted}");

                descriptionWithoutFormat = descriptionWithoutFormat.Substring(0,
                    MAX_FULLNAME - retPath.Length - formattedAdditionalWithoutFormatted.Length -
                    formattedAdditional.Length);

                retPath +=
                    FileUtil.GetReplacedString(descriptionWithoutFormat + formattedAdditionalWithoutFormatted +
                                               formattedAdditional);
            }
            else
            {
                retPath += FileUtil.GetReplacedString(strFileName);
            }

            Log.Debug($"return : {retPath}");

            return retPath;
        }


        /// <summary>
        /// get timing from wOptions; If
        /// not found, use default value.
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="enumFormatType"></param>
        /// <param name="defaultFormat"></param>
        /// <returns></returns>
        public static string GetFormatByType(IWOptions wOptions, IWEnumCaptionFormatType enumFormatType,
            string defaultFormat)
        {
            // Each case starts from the caller's default, or from the built-in constant when that
            // default is blank, and lets the option under the given section and key override it.
            // Types not listed return the caller's default. Finally, placeholder names that parse
            // as attribute IDs become numeric {N} placeholders.
            Log.TraceEnter();

            string timingFormat = defaultFormat;

            switch (enumFormatType)
            {
                case IWEnumCaptionFormatType.IW_BackStageFileShortCutFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_BACKSTAGE_FILE_SHORTCUT_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwFileShortcutFormat",
                        timingFormat);
                    break;

                // This case has no built-in default; the caller's default is its only fallback.
                case IWEnumCaptionFormatType.IW_BackStageFileShortcutFormat:

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common",
                        "iwFileShortcutDescriptionFormat", timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_BackStageFileNameFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_BACKSTAGE_FILE_FORMAT1;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwBackStageFileDescription",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_BackStageFileDescriptionFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_BACKSTAGE_FILE_FORMAT2;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwBackStageFileDetailFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_CaptionFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_CAPTION_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwFileCaptionFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_FileNameFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_FILENAME_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwDefaultFileFormat",
                        timingFormat);
                    if (!string.IsNullOrWhiteSpace(timingFormat))
                    {
                        timingFormat = FileUtil.GetReplacedString(timingFormat, string.Empty);
                    }

                    break;
                case IWEnumCaptionFormatType.IW_NoNumberFileNameFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = NONUMBER_FILENAME_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwNoNumberFileFormat",
                        timingFormat);
                    if (!string.IsNullOrWhiteSpace(timingFormat))
                    {
                        timingFormat = FileUtil.GetReplacedString(timingFormat, string.Empty);
                    }

                    break;
                case IWEnumCaptionFormatType.IW_FooterFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_FOOTER_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "footer", "iwFooterFormat", timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_FilenameSizeFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_FILENAMESIZE_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwFileNameSizeFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_FileCompareFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_FILECOMPARE_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwFileCompareFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_MsgFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_MSG_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwMessageFormat", timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_OfflineNewDocumentFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_OFFLINE_NEWDOC_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common",
                        "iwOfflineNewDocumentFormat", timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_OfflineNewVersionFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_OFFLINE_NEWVER_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common",
                        "iwOfflineNewVersionFormat", timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_AttachmentFileNameFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_ATTACHMENT_FILE_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "common", "iwAttachmentFileNameFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_WebDownloadFileFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = NONUMBER_FILENAME_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "webdownload", "WebDownloadFileFormat",
                        timingFormat);
                    break;
                case IWEnumCaptionFormatType.IW_WebDownloadVersionFormat:
                    if (string.IsNullOrWhiteSpace(defaultFormat))
                    {
                        timingFormat = DEFAULT_VERSIONFILENAME_FORMAT;
                    }

                    timingFormat = WOptionsManager.GetOptionValue(wOptions, "webdownload", "WebDownloadVersionFormat",
                        timingFormat);
                    break;
            }

            // The conversion runs for every type, including a format that came straight from the
            // caller.
            timingFormat = ReplaceProfileAttributeEnum(timingFormat);

            Log.TraceExit($"return : {timingFormat}");

            return timingFormat;
        }

        /// <summary>
        /// replace profile attribute name to ID
        /// </summary>
        /// <param name="fileFormat"></param>
        /// <returns></returns>
        private static string ReplaceProfileAttributeEnum(string fileFormat)
        {
            // Placeholders such as "{imProfileDescription}" are matched case-insensitively. When
            // the name parses as a WSProfileAttributeID, it is replaced by "{" plus the enum's
            // integer value plus "}". A name that doesn't parse keeps its text, and
            // GetFormattedString can still match it by name. Null or empty formats come back
            // unchanged.
            if (string.IsNullOrEmpty(fileFormat))
            {
                return fileFormat;
            }

            return Regex.Replace(fileFormat, @"({)(imProfile\w+)(})", m =>
            {
                try
                {
                    // Find matches.
                    WSProfileAttributeID id = MiscUtility.ToEnum<WSProfileAttributeID>(m.Groups[2].Value);
                    return "{" + Convert.ChangeType(id, typeof(int)).ToString() + "}";
                }
                catch
                {
                }

                return m.Value;
            }, RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// get full name of preview file from WorkSpace folder.
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="wOptions"></param>
        /// <param name="pageNo"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static string GetFilePreviewFullPath(IWDocument Doc, IWOptions wOptions, int pageNo, int width)
        {
            // Builds the preview path under a "Cache" folder. The base folder comes from the
            // "iwPreviewPath" option through GetGoDriveDocumentDirectory, or from
            // SysWorkFolder.Root when that is empty. The Cache folder is not created here, and a
            // null document gives an empty string.
            if (Doc == null)
            {
                return string.Empty;
            }

            Log.TraceEnter();

            String retPath = string.Empty;

            String strFileName = GetPreviewFileName(Doc, pageNo, width);

            if (!string.IsNullOrEmpty(strFileName))
            {
                retPath = GetGoDriveDocumentDirectory(wOptions, "iwPreviewPath", false);

                if (string.IsNullOrEmpty(retPath))
                {
                    retPath = SysWorkFolder.Root;
                }

                // "Cache" is appended by concatenation, so the base must already end with a
                // separator, as the paths composed by GetGoDriveDocumentDirectory do.
                retPath += "Cache" + Path.DirectorySeparatorChar;

                retPath = Path.Combine(retPath, strFileName);
            }

            Log.TraceExit($"return : {retPath}");

            return retPath;
        }

        #endregion

        #region WebDownload Helper
        public static string GetWebDownloadsPath(IWOptions options, string specialFolder = null)
        {
            // An explicit specialFolder wins; otherwise the "WebDownloadPath" option is used. When
            // both are empty, an empty string is returned, which GetWebDownloadsFullPath treats as
            // having no download folder. A configured folder that doesn't resolve falls back to
            // the user's Downloads known folder.
            string downloadsFolder = string.Empty;
            if (string.IsNullOrEmpty(specialFolder))
            {
                specialFolder =
                    WOptionsManager.GetOptionValue(options, "webdownload",
                        "WebDownloadPath", "");
                if (string.IsNullOrEmpty(specialFolder))
                {
                    return string.Empty;
                }
            }

            //resolve path , If 'Use Windows Special Folder' and no Path, try use Downloads.
            downloadsFolder = SysWorkFolder.GetResolvedFolder(specialFolder);
            if (string.IsNullOrEmpty(downloadsFolder))
            {
                downloadsFolder = FolderUtil.GetPath(KnownFolder.Downloads);
            }

            return downloadsFolder;
        }
        public static String GetWebDownloadsFullPath(IWDocument document, IWOptions options, string specialFolder = null, 
            IWEnumCaptionFormatType enumFileNameFormatType = IWEnumCaptionFormatType.IW_WebDownloadFileFormat)
        {

            // Returns an empty string when no download folder is configured; an empty formatted
            // name throws ArgumentNullException.
            string webDownloadFilePath = string.Empty;

            // Use the configuration in the options to pre-fetch the folder path.
            string path = GetWebDownloadsPath(options, specialFolder);
            if (!string.IsNullOrEmpty(path))
            {

                string cFormat = GetFormattedFileName(document, options, enumFileNameFormatType);

                if (String.IsNullOrEmpty(cFormat))
                {
                    throw new ArgumentNullException("document");
                }

                // The trailing separator is removed because Path.Combine adds one back, and the
                // length budget below counts it as the extra 1.
                path = path.TrimEnd(Path.DirectorySeparatorChar);

                // The split assumes the formatted name starts with the document's description and
                // that everything after it comes from the format. Take a 170-character folder, a
                // 60-character description and a name of the form "desc(v3).pdf". The description
                // keeps 218 - 170 - 4 - 4 - 1 = 39 characters, and the final path is exactly 218
                // long.
                if (path.Length + cFormat.Length > MAX_FULLNAME)
                {
                    string formattedAdditional = FileUtil.GetExtension(cFormat);
                    string descriptionWithFormat = Path.GetFileNameWithoutExtension(cFormat);
                    Log.Debug($"descriptionWithFormat : {descriptionWithFormat}");

                    var idx = descriptionWithFormat.Length - document.Description.Length;
                    var does = document.Description.Length;

                    var additionalStuff = idx > 0
                        ? descriptionWithFormat.Substring(descriptionWithFormat.Length - idx)
                        : "";
                    var plainStuff = descriptionWithFormat.Substring(0, does);

                    plainStuff = plainStuff.Substring(0,
                        MAX_FULLNAME - path.Length - additionalStuff.Length - formattedAdditional.Length - 1);

                    webDownloadFilePath =
                        Path.Combine(path, plainStuff + additionalStuff + formattedAdditional);

                }
                else
                {
                    webDownloadFilePath = Path.Combine(path, cFormat);
                }
            }

            return webDownloadFilePath;
        }
        #endregion WebDownload Helper

        #region File Caption

        /// <summary>
        /// get document file caption by format settings
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="wOptions"></param>
        /// <param name="enumFormatType"></param>
        /// <returns></returns>
        public static string GetFormattedFileName(IWDocument Doc, IWOptions wOptions,
            IWEnumCaptionFormatType enumFormatType)
        {
            // Resolves the format, fills its placeholders from the document, repairs a trailing
            // dot for file-name types and sanitizes plain and web-download file names. A null
            // document gives an empty string.
            if (Doc == null)
            {
                return string.Empty;
            }

            Log.TraceEnter();

            //get caption format
            string strDefaultFormat = string.Empty;

            // The first lookup resolves the option or the built-in default. Its result becomes the
            // default of the second lookup, so the option is read again but the built-in constant
            // is not substituted, since the default is no longer blank.
            string cFormat = GetFormatByType(wOptions, enumFormatType, strDefaultFormat);

            //formatting the string
            string strFileName = GetFormattedString(Doc,
                GetFormatByType(wOptions, enumFormatType, cFormat), enumFormatType);

            if (IsFileNameFormat(enumFormatType))
            {
                // A name ending in "." gets the document's extension appended, or loses its
                // trailing dots when the document has none. So "Memo." becomes "Memo.docx" for
                // extension "docx", or "Memo" with no extension.
                if (!string.IsNullOrEmpty(strFileName) && strFileName[strFileName.Length - 1] == '.')
                {
                    if (string.IsNullOrEmpty(Doc.DocExtension))
                    {
                        Log.Info($"'doc id: {Doc.ID}'s file name {strFileName}' does not have a file extension");
                        strFileName = strFileName.TrimEnd('.');
                    }
                    else
                    {
                        strFileName += Doc.DocExtension;
                    }
                }
            }

            //delete some unexpected character in file name.
            string strRetFileName = strFileName;

            // Plain file names and web-download names are sanitized here with different
            // GetReplacedString flags; captions, footers, messages and the other file-name types
            // are returned as formatted.
            if (enumFormatType == IWEnumCaptionFormatType.IW_FileNameFormat)
            {
                strRetFileName = FileUtil.GetReplacedString(strRetFileName);
            }
            else if (enumFormatType == IWEnumCaptionFormatType.IW_WebDownloadFileFormat
                     || enumFormatType == IWEnumCaptionFormatType.IW_WebDownloadVersionFormat)
            {
                strRetFileName = FileUtil.GetReplacedString(strRetFileName, false, false);
            }

            Log.TraceExit();

            return strRetFileName;
        }

        /// <summary>
        /// The format types whose result is a file name and therefore gets the trailing-dot repair
        /// in GetFormattedFileName.
        /// </summary>
        static bool IsFileNameFormat(IWEnumCaptionFormatType enumFormatType)
        {
            switch (enumFormatType)
            {
                case IWEnumCaptionFormatType.IW_FileNameFormat:
                case IWEnumCaptionFormatType.IW_NoNumberFileNameFormat:
                case IWEnumCaptionFormatType.IW_FileCompareFormat:
                case IWEnumCaptionFormatType.IW_AttachmentFileNameFormat:
                case IWEnumCaptionFormatType.IW_WebDownloadFileFormat:
                case IWEnumCaptionFormatType.IW_WebDownloadVersionFormat:
                    return true;
            }
            return false;
        }
        #endregion

        #region External Link File

        /// <summary>
        /// get formatted string from a document by formular
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="linktoLatest"></param>
        /// <returns></returns>
        public static string GetFormattedNRLFileContent(IWDocument Doc, int linktoLatest)
        {
            // Builds the text of a link file. The DMS tag from the document's IWL fills both the
            // first line and the session field, followed by database, document number and version.
            // linktoLatest 1 writes "Latest=Y" and 0 writes "Latest=N". Any other value, such as
            // the -1 from the parameterless CreateNrlFile, leaves out the [Version] section.
            if (Doc == null)
            {
                return string.Empty;
            }

            string DmsTag = WDocProfileManager.GetDMSFromIwl(Doc.IWL);

            if (linktoLatest == 1)
            {
                return string.Format(NRL_FORMAT, DmsTag, DmsTag, Doc.Database, Doc.DocNum, Doc.VersionNumber, "Y");
            }
            else if (linktoLatest == 0)
            {
                return string.Format(NRL_FORMAT, DmsTag, DmsTag, Doc.Database, Doc.DocNum, Doc.VersionNumber, "N");
            }
            else
            {
                return string.Format(NRL_FORMAT_NO_VERSION, DmsTag, DmsTag, Doc.Database, Doc.DocNum, Doc.VersionNumber);
            }

        }


        /// <summary>
        /// get formatted string from a document by formular
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="formular"></param>
        /// <returns></returns>
        public static string GetFormattedString(IWDocument wDoc, string formular, IWEnumCaptionFormatType formatType)
        {
            // Fills numeric placeholders by walking attribute IDs from IW_COMPANY to
            // IW_WORKSPACE_SUBSUBCLASS_NAME in enum order, replacing "{N}" or a placeholder that
            // names the ID. IDs outside that range are never filled. A null document, an empty
            // formula or a formula without "{" is returned unchanged.
            Log.TraceEnter();

            string newString = formular;

            if (wDoc != null && !string.IsNullOrEmpty(newString))
            {
                const string prfAttributePrefix = "im";

                if (newString.IndexOf("{") < 0)
                {
                    return newString;
                }

                // Database, number and version can be overridden for virtual documents, so they
                // are copied into locals rather than read from the document inside the loop.
                string database = wDoc.Database;
                long docNum = wDoc.DocNum;
                long versionNum = wDoc.VersionNumber;
                // Checked once before the loop; file-system dates replace profile dates only for
                // virtual documents whose local file exists.
                var localFileExists = FileUtil.FileExists(wDoc.FilePath) == FileUtil.FileExistResult.fileExisted;

                // A virtual document takes database, number and version from VirtualID in the form
                // "database!docnum.version", so "WORK!1234.5" gives "WORK", 1234 and 5. An ID with
                // "!" but no later "." sets only the database, and non-numeric parts throw from
                // Convert.ChangeType.
                if (wDoc.IsVirtual && !string.IsNullOrEmpty(wDoc.VirtualID))
                {
                    int pos = wDoc.VirtualID.IndexOf("!");
                    if (pos > 0)
                    {
                        database = wDoc.VirtualID.Substring(0, pos);

                        int posDocVer = wDoc.VirtualID.IndexOf('.', pos);
                        if (posDocVer > 0)
                        {
                            versionNum = (Int64) Convert.ChangeType(wDoc.VirtualID.Substring(posDocVer + 1), typeof(Int64));
                            docNum =
                                (Int64)
                                    Convert.ChangeType(wDoc.VirtualID.Substring(pos + 1, posDocVer - pos - 1),
                                        typeof(Int64));
                        }
                    }
                }

                // For the offline new-version format, a virtual document shows its base version
                // instead of the version parsed above.
                if (wDoc.IsVirtual)
                {
                    IWObjectBase newVersionDoc = wDoc as IWObjectBase;
                    if (newVersionDoc != null && formatType == IWEnumCaptionFormatType.IW_OfflineNewVersionFormat)
                    {
                        versionNum = newVersionDoc.BaseVersion;
                    }
                }

                string dmsID = string.Empty;
                string dmsValue = string.Empty;

                WSProfileAttributeID k;
                for (k = WSProfileAttributeID.IW_COMPANY;
                    k <= WSProfileAttributeID.IW_WORKSPACE_SUBSUBCLASS_NAME;
                    k++)
                {
                    // The numeric form "{N}" is tried first; the by-name search runs only when it
                    // is absent.
                    var name = string.Format("{0}", (int) Convert.ChangeType(k, typeof(int)));
                    name = "{" + name + "}";
                    if (newString.IndexOf(name) < 0)
                    {
                        // A value has several names: look for a placeholder naming any of them,
                        // with or without the prefix.
                        name = null;
                        foreach (Match m in Regex.Matches(newString, @"\{(\w+)\}"))
                        {
                            WSProfileAttributeID id;
                            if ((Enum.TryParse(m.Groups[1].Value, out id) || Enum.TryParse(prfAttributePrefix + m.Groups[1].Value, out id)) && id == k)
                            {
                                name = m.Value;
                                break;
                            }
                        }
                        if (name == null)
                        {
                            continue;
                        }
                    }

                    // The stored attribute is read first and then replaced for company (the
                    // database), number, version and size (formatted). For virtual documents with
                    // a local file, creation and modification times come from the file system
                    // instead of the profile.
                    object value = wDoc.GetAttributeValueByID(k);
                    if (k == WSProfileAttributeID.IW_COMPANY)
                    {
                        value = database;
                    }
                    else if (k == WSProfileAttributeID.IW_DOC_NUM)
                    {
                        value = docNum;
                    }
                    else if (k == WSProfileAttributeID.IW_DOC_VER)
                    {
                        value = versionNum;
                    }
                    else if (k == WSProfileAttributeID.IW_SIZE)
                    {
                        value = FileUtil.GetFormattedFileSize(wDoc.Size);
                    }
                    else if (wDoc.IsVirtual & localFileExists && k == WSProfileAttributeID.IW_FILESYSTEMCREATEDDATE)
                    {
                        value = File.GetCreationTimeUtc(wDoc.FilePath);
                    }
                    else if (wDoc.IsVirtual & localFileExists)
                    {
                        if (k == WSProfileAttributeID.IW_FILESYSTEMMODIFYDATE ||
                            k == WSProfileAttributeID.IW_EDITDATE)
                        {
                            value = File.GetLastWriteTimeUtc(wDoc.FilePath);
                        }
                    }

                    // Dates are converted from UTC to local time, and the extension loses its
                    // leading dot. Descriptions in captions, messages and footers are put on one
                    // line, with newlines written as the two characters "\n". When longer than 64
                    // characters they are cut to 61 characters plus "...", which is 64 in total.
                    if (value != null)
                    {
                        if (k == WSProfileAttributeID.IW_EDITDATE
                            || k == WSProfileAttributeID.IW_CREATIONDATE
                            || k == WSProfileAttributeID.IW_ACCESSDATE
                            || k == WSProfileAttributeID.IW_FILEMODIFYDATE
                            || k == WSProfileAttributeID.IW_FILESYSTEMCREATEDDATE
                            || k == WSProfileAttributeID.IW_FILESYSTEMMODIFYDATE
                            || k == WSProfileAttributeID.IW_IWORKSITEMODIFYDATE
                            || k == WSProfileAttributeID.IW_HOMELOCATIONCHECKINDATETIME)
                        {
                            value = FileUtil.LocalTimeFromUtc((DateTime)Convert.ChangeType(value, typeof(DateTime)));
                        }
                        else if (k == WSProfileAttributeID.IW_DOC_EXT
                                 && !string.IsNullOrEmpty(value.ToString()))
                        {
                            value = value.ToString().TrimStart('.');
                        }
                        else if ((k == WSProfileAttributeID.IW_DESCRIPTION
                                  || k == WSProfileAttributeID.IW_BASE_DESCR)
                                 && (formatType == IWEnumCaptionFormatType.IW_CaptionFormat
                                     || formatType == IWEnumCaptionFormatType.IW_MsgFormat
                                     || formatType == IWEnumCaptionFormatType.IW_FooterFormat))
                        {
                            string strTemp = value.ToString();
                            if (!string.IsNullOrEmpty(strTemp))
                            {
                                if (k == WSProfileAttributeID.IW_DESCRIPTION
                                    && formatType == IWEnumCaptionFormatType.IW_FooterFormat)
                                {
                                    // The footer description is not inserted here; it is kept and
                                    // inserted after the loop, once the length of the rest of the
                                    // footer is known. The continue also skips the early-exit
                                    // check for this pass.
                                    dmsID = name;
                                    dmsValue = strTemp;
                                    continue;
                                }
                                else
                                {
                                    value = strTemp = strTemp.Replace("\n", @"\n"); //remove enter
                                    if (strTemp.Length > 64)
                                    {
                                        value = strTemp.Substring(0, 61) + "...";
                                    }
                                }
                            }
                        }

                        newString = newString.Replace(name, value.ToString());
                    }
                    else
                    {
                        // An attribute without a value removes its placeholder, together with a
                        // following " | " when there is one. The backstage detail line "| v{2} |
                        // #{1} | {5} | {10} | {13}" therefore loses a whole column instead of
                        // showing an empty one.
                        if (newString.Contains(name + " | "))
                        {
                            newString = newString.Replace(name + " | ", "");
                        }
                        else
                        {
                            newString = newString.Replace(name, "");
                        }
                    }

                    // Stops as soon as no "{" remains, so later IDs are not looked up.
                    if (newString.IndexOf("{") < 0)
                    {
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(newString) && !string.IsNullOrEmpty(dmsID))
                {
                    // The footer is held to 255 characters by shortening the description. Take a
                    // 200-character footer with a 3-character placeholder and a 100-character
                    // description. It overflows by 200 - 3 + 100 - 255 = 42, so the description
                    // keeps 100 - 42 - 3 = 55 characters plus "...", and the footer is exactly 255
                    // long.
                    int overFlowCount = newString.Length - dmsID.Length + dmsValue.Length - 255;
                    if (overFlowCount > 0)
                    {
                        dmsValue = dmsValue.Substring(0, dmsValue.Length - overFlowCount - 3) + "...";
                    }

                    newString = newString.Replace(dmsID, dmsValue);
                }
            }

            Log.TraceExit();

            return newString;
        }
        #endregion






        #region Helper method

        /// <summary>
        /// Only when wOptions is NULL or empty, return values from local user registry.
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="commonSubKey"></param>
        /// <param name="isTempPath">Get special temp path</param>
        /// <returns>Return GoDrive folder, the end of string should add '\\'</returns>
        public static string GetGoDriveDocumentDirectory(IWOptions wOptions, string commonSubKey, bool isTempPath)
        {
            // With no options, a temp request gets GetTempWorkFolder and any other request gets
            // SysWorkFolder.Root. With options, a temp request uses the system temp path;
            // otherwise the folder named by the option under "common" is used, with key
            // "daldaTia.Work.Recent" when none is given. A non-empty base gets "daldaTia\Work\"
            // appended directly, so it must end with a separator, as Path.GetTempPath does. An
            // empty base falls back to SysWorkFolder.Root, and nothing is created here.
            Log.TraceEnter();

            string iwTempPath = string.Empty;
            if (wOptions == null)
            {
                if (isTempPath)
                {
                    var tmp = GetTempWorkFolder();
                    Log.TraceExit($"return temp folder: {tmp}");
                    return tmp;
                }
            }
            else
            {
                if (isTempPath)
                {
                    iwTempPath = Path.GetTempPath();
                }
                else
                {
                    if (string.IsNullOrEmpty(commonSubKey))
                    {
                        commonSubKey = "daldaTia.Work.Recent";
                    }
                    iwTempPath = SysWorkFolder.GetResolvedFolder(WOptionsManager.GetOptionValue(wOptions, "common",
                        commonSubKey, string.Empty));
                }
            }

            string retPath = string.Empty;
            if (string.IsNullOrEmpty(iwTempPath))
            {
                retPath = SysWorkFolder.Root;
            }
            else
            {
                retPath = iwTempPath + @"daldaTia\Work\";
            }

            Log.TraceExit($"return : {retPath}");

            return retPath;
        }

        /// <summary>
        /// get the folder of the templates for email sent
        /// </summary>
        /// <param name="wOptions"></param>
        /// <param name="server"></param>
        /// <param name="usingLocalAppData"></param>
        /// <returns></returns>
        public static string GetMailTemplateFullPath(IWOptions wOptions, IWDaldaTiaServer server, bool usingLocalAppData)
        {
            // The base is the daldaTia work folder under LocalApplicationData, which
            // GetSpecialWorkFolder creates, or else SysWorkFolder.Root. "Templates" is added, then
            // the server's display name when a server is given. The Templates folders themselves
            // are not created here.
            Log.TraceEnter();

            string info = usingLocalAppData
                ? GetSpecialWorkFolder(Environment.SpecialFolder.LocalApplicationData)
                : SysWorkFolder.Root;
            string retPath = Path.Combine(info, "Templates");
            if (server != null)
            {
                retPath = Path.Combine(retPath, server.Display_name);
            }

            Log.TraceExit($"return : {retPath}");

            return retPath;
        }

        /// <summary>
        /// guid iman5 worksite id according to doc id
        /// </summary>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static WDocument GetPartialDocumentInfoFromID(string docID)
        {
            // Parses "database!docnum.version" into a WDocument with only ID, database, number and
            // version set. Int64.MinValue marks a part that is missing or not numeric. Any such
            // part, an empty database or a missing "." gives null: "WORK!1234.5" succeeds, while
            // "WORK!1234", "!1234.5" and "WORK!abc.5" all return null.
            if (string.IsNullOrEmpty(docID))
            {
                return null;
            }

            Log.TraceEnter();

            WDocument retDoc = null;

            string database = string.Empty;
            Int64 versionNum = Int64.MinValue;
            Int64 docNum = Int64.MinValue;

            int pos = docID.IndexOf('!');
            if (pos > 0)
            {
                database = docID.Substring(0, pos);
                int posDocVer = docID.IndexOf('.', pos);
                if (posDocVer > 0 && docID.Length > posDocVer + 1)
                {
                    string strVer = docID.Substring(posDocVer + 1);
                    if (FileUtil.IsNumeric(strVer))
                    {
                        versionNum = (Int64)Convert.ChangeType(strVer, typeof(Int64));
                    }

                    string strDocNum = docID.Substring(pos + 1, posDocVer - pos - 1);
                    if (FileUtil.IsNumeric(strDocNum))
                    {
                        docNum = (Int64)Convert.ChangeType(strDocNum, typeof(Int64));
                    }
                }
            }

            if (!string.IsNullOrEmpty(database) && docNum != Int64.MinValue && versionNum != Int64.MinValue)
            {
                retDoc = new WDocument() { ID = docID, Database = database, VersionNumber = versionNum, DocNum = docNum };
            }

            Log.TraceExit();

            return retDoc;
        }

        /// <summary>
        /// Get a thumbnail name for a document
        /// </summary>
        /// <param name="Doc"></param>
        /// <returns></returns>
        public static string GetPreviewFileName(IWDocument Doc, int pageNo, int width)
        {
            // Page number and width are part of the name, so each rendering size is cached as its
            // own file: document 1234 version 5, page 2, width 300 gives "1234-5(2!300).png".
            if (Doc == null)
            {
                return string.Empty;
            }

            return String.Format(THUMBNAIL_FORMAT, Doc.DocNum, Doc.VersionNumber, pageNo, width);
        }

        /// <summary>
        /// get special folder
        /// </summary>
        /// <param name="folderType"></param>
        /// <returns></returns>
        public static string GetSpecialFolder(Environment.SpecialFolder folderType)
        {
            // The result ends with a separator; if the lookup throws, the error is logged and an
            // empty string is returned.
            Log.TraceEnter();

            string retVal = string.Empty;

            try
            {
                retVal = Environment.GetFolderPath(folderType);
                if (!retVal.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    retVal += Path.DirectorySeparatorChar;
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.IWCORE, e, $"GetSpecialFolder: folderType : {folderType}");
            }

            Log.TraceExit($"folderType : {folderType}, return : {retVal}");

            return retVal;
        }


        /// <summary>
        /// get special folder for find daldaTia work environment
        /// </summary>
        /// <param name="folderType"></param>
        /// <returns></returns>
        public static string GetSpecialWorkFolder(Environment.SpecialFolder folderType)
        {
            return GetSpecialWorkFolder(folderType, null);
        }

        /// <summary>
        /// get special folder for find daldaTia work environment
        /// </summary>
        /// <param name="folderType"></param>
        /// <param name="subFolder"></param>
        /// <returns></returns>
        public static string GetSpecialWorkFolder(Environment.SpecialFolder folderType, string subFolder)
        {
            // ApplicationData maps to SysWorkFolder.Root; other folders get "daldaTia\Work\"
            // beneath them. The optional subfolder is appended, and the final folder is created if
            // missing, so the returned path exists.
            Log.TraceEnter();

            string retPath = string.Empty;

            if (folderType == Environment.SpecialFolder.ApplicationData) //"daldaTia.Work.Root"
            {
                retPath = SysWorkFolder.Root;
            }
            else
            {
                retPath = Path.Combine(
                    IWorkEnvironment.GetFolderPath(folderType), @"daldaTia\", @"Work\");
            }
            if (!string.IsNullOrEmpty(subFolder))
            {
                retPath = Path.Combine(retPath, subFolder);
            }
            if (!Directory.Exists(retPath))
            {
                Directory.CreateDirectory(retPath);
            }

            Log.TraceExit($"folderType : {folderType}, return : {retPath}");

            return retPath;
        }

        /// <summary>
        /// get special temp folder path of goDrive 
        /// </summary>
        /// <returns></returns>
        public static string GetTempWorkFolder()
        {
            // The temp path's trailing separator is trimmed before "\daldaTia\Work\" is added, so
            // the result always ends with a backslash. The folder is not created here, which is
            // why CreateNrlFile creates it.
            return Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar) + @"\daldaTia\Work\";
        }

        /// <summary>
        /// check if this is workspace client's virtual document
        /// </summary>
        /// <param name="docID"></param>
        /// <returns></returns>
        public static WDocument GetVirtualWDocumentFromID(string docID, IWDocument wDoc, IWOptions wOptions)
        {
            // A document that is already virtual is reused and changed in place; any other
            // document is cloned and the copy is marked virtual with VirtualID set. Missing
            // database, number and version are filled from docID, and then IWL and FilePath are
            // recomputed. An empty docID or a null wDoc gives null.
            if (string.IsNullOrEmpty(docID) || wDoc == null)
            {
                return null;
            }

            Log.TraceEnter();

            WDocument retDoc = null;
            if (wDoc.IsVirtual)
            {
                retDoc = wDoc as WDocument;
            }
            else
            {
                retDoc = wDoc.Clone() as WDocument;
                retDoc.VirtualID = docID;
                retDoc.IsVirtual = true;
            }

            // posDatabase stays -1 when the database was already known, which tells the block
            // below to find "!" itself.
            int posDatabase = -1;
            if (string.IsNullOrEmpty(retDoc.Database))
            {
                // get database name.
                posDatabase = docID.IndexOf('!');
                if (posDatabase > 0)
                {
                    retDoc.Database = docID.Substring(0, posDatabase);
                }
            }

            // Number and version are parsed only when the version is 0: "WORK!1234.5" sets version
            // 5 and number 1234. A non-numeric part throws from Convert.ChangeType.
            if (retDoc.VersionNumber == 0)
            {
                // try to guess various information from doc path
                int posVer = -1;
                if (posDatabase == -1)
                {
                    posDatabase = docID.IndexOf('!');
                }

                if (posDatabase >= 0)
                {
                    posVer = docID.IndexOf('.', posDatabase);
                }

                if (posDatabase > 0 && posVer > 0)
                {
                    retDoc.VersionNumber = (Int64)Convert.ChangeType(docID.Substring(posVer + 1), typeof(Int64));
                    retDoc.DocNum =
                        (Int64) Convert.ChangeType(docID.Substring(posDatabase + 1, posVer - posDatabase - 1),
                            typeof(Int64));
                }
            }

            // DMS id
            retDoc.IWL = WDocProfileManager.GetIWLFromWDocument(retDoc, false);

            // get file path.
            retDoc.FilePath = GetDocumentFullPath(retDoc, wOptions);

            if (wDoc != null && wDoc.DocNum != retDoc.DocNum && wDoc.DocNum != 0)
            {
                retDoc.FilePath = FileUtil.GetUniqueFileName(retDoc.FilePath);
            }

            if (string.IsNullOrEmpty(retDoc.ServerName))
            {
                retDoc.ServerName = wDoc.ServerName;
            }

            Log.TraceExit();

            return retDoc;
        }

        /// <summary>
        /// get virtual doc and existing file document information; the difference from 
        /// GetVirtualWDocumentFromID function is that, this will create virtual doc by 
        /// parameter of existing document (it be released after calling).
        /// </summary>
        /// <param name="wExistingDoc"></param>
        /// <param name="docID"></param>
        /// <param name="existingFileName"></param>
        /// <returns></returns>
        public static WDocument GetVirtualWDocumentFromID(IWDocument wExistingDoc, string docID,
            string existingFileName, IWOptions wOptions)
        {
            // Both docID and existingFileName are required. If a profile exists for the file, or
            // wExistingDoc is given, it becomes the source. Otherwise a virtual document is built
            // from the file name alone, using the extension without its dot and the description
            // parsed with the user's file-name format. Errors in that fallback are logged and give
            // null.
            if (string.IsNullOrEmpty(docID))
            {
                return null;
            }

            if (string.IsNullOrEmpty(existingFileName))
            {
                return null;
            }

            Log.TraceEnter();

            WDocument retWDoc = null;

            if (wExistingDoc == null)
            {
                wExistingDoc = WDocProfileManager.GetWDocumentFromPath(existingFileName);
            }

            if (wExistingDoc != null)
            {
                retWDoc = GetVirtualWDocumentFromID(docID, wExistingDoc, wOptions);
                Log.TraceExit($"virtual id: {docID}, path: {retWDoc.FilePath}");
                return retWDoc;
            }

            //try to guess various information from doc path
            try
            {
                string strExt = FileUtil.GetExtension(existingFileName);
                if (!string.IsNullOrEmpty(strExt))
                {
                    strExt = strExt.TrimStart('.');
                }

                string tmp = string.Empty;
                {
                    tmp = GetDescriptionFromFileName(existingFileName, wOptions);
                    // An empty parsed description leaves the result null.
                    if (!string.IsNullOrEmpty(tmp))
                    {
                        WDocument wd = new WDocument() { Description = tmp, DocExtension = strExt, IsVirtual = true, VirtualID = docID };
                        retWDoc = GetVirtualWDocumentFromID(docID, wd, wOptions);
                    }
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.IWCORE, e,
                    $"Unable to get ID for '{docID}', name: {existingFileName}");
            }

            Log.TraceExit();
            return retWDoc;
        }

        /// <summary>
        /// Get IW Document existing in document list 
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static IWDocument GetWObjectFromPath(string fileName)
        {
            return WDocProfileManager.GetWDocumentFromPath(fileName);
        }

        /// <summary>
        /// Find a work site document by file full path/name.
        /// Description:
        /// In work site client's work path, the complete file name is combined with a metadata
        /// format, it looks like <DOCUMENT DESCRIPTION>.(<DOC NUMBER>.<VERSION
        /// NUMBER>).<FILE EXTENSION>; Thus, we can map back original document
        /// object by the complete file name (full path).
        ///
        /// What's be impacted:
        /// Open document version 
        /// Check 'Add Signature' / 'Add Date' 
        /// Save As(works like copy and move document)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsWorkSiteDocument(string fileName, out IWDocument wDoc)
        {
            // This overload and the one-parameter form pass ignoreCopy as true.
            return IsWorkSiteDocument(fileName, true, out wDoc);
        }

        /// <summary>
        /// Find a work site document by file full path/name.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="ignoreCopy"></param>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        public static bool IsWorkSiteDocument(string fileName, bool ignoreCopy, out IWDocument wDoc)
        {
            // True only when the path maps to a stored profile with a non-empty ID; wDoc still
            // receives whatever the lookup returned, even without an ID.
            Log.TraceEnter();

            bool bRet = false;
            wDoc = null;
            if (!string.IsNullOrEmpty(fileName))
            {
                wDoc = WDocProfileManager.GetWDocumentFromPath(fileName, ignoreCopy);
                if (wDoc != null && !string.IsNullOrEmpty(wDoc.ID))
                {
                    bRet = true;
                }
            }

            Log.TraceExit($"fileName : {fileName}, return : {bRet}");

            return bRet;
        }

        /// <summary>
        /// Find a work site document by file full path/name.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsWorkSiteDocument(string fileName)
        {
            IWDocument unuseDoc;
            return IsWorkSiteDocument(fileName, out unuseDoc);
        }

        /// <summary>
        /// check if file is an iw file. The difference from IsWorkSiteDocument is that, it return true
        /// if the file has been modified even it hasn't metadata and iw file name format.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsWorkSiteFileModified(string fileName, IWOptions wOptions, bool compareHash = false)
        {
            // The result starts as "modified". A file with no profile counts as unchanged only
            // when MiscUtility.IsSameTime finds its last write and creation times equal. Files
            // with a profile go through the document overload, and an exception is logged and
            // leaves the result true.
            Log.TraceEnter();

            if (string.IsNullOrEmpty(fileName))
            {
                Log.TraceExit();
                return false;
            }

            bool bRet = true;

            try
            {
                //Check if file has been modified
                IWDocument wMiscDoc = WDocProfileManager.GetWDocumentFromPath(fileName);
                if (wMiscDoc == null)
                {
                    //Check file create time is List Write Time or not
                    FileInfo fi = new FileInfo(fileName);
                    if (MiscUtility.IsSameTime(fi.LastWriteTimeUtc, fi.CreationTimeUtc) == 0)
                    {
                        bRet = false;
                    }
                }
                else
                {
                    bRet = IsWorkSiteFileModified(wMiscDoc, wOptions, compareHash);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.IWCORE, e, $"IsWorkSiteFileModified: {fileName}");
            }

            Log.TraceExit($"fileName : {fileName}, return : {bRet}");

            return bRet;
        }

        //Check file last write time and metadata
        public static bool IsWorkSiteFileModified(IWDocument wDoc, IWOptions wOptions, bool compareHash = false)
        {
            // The first check that fires returns true, in this order: a virtual document whose ID
            // equals its VirtualID, the last write time, extension and description in the name,
            // and finally a file hash when compareHash is set. Before that, IsValidPath may set
            // FilePath on the document. A null document, or a path that doesn't lead to an
            // existing file, counts as unmodified.
            if (wDoc == null)
            {
                return false;
            }

            Log.TraceEnter();

            bool bRet = false;

            if (!IsValidPath(wDoc, wOptions))
            {
                Log.TraceExit($"fileName : {wDoc?.FilePath}, return : {bRet}, reason: Not a valid path.");
                return bRet;
            }

            if (wDoc.IsVirtual && string.Compare(wDoc.ID, wDoc.VirtualID, StringComparison.OrdinalIgnoreCase) == 0)
            {
                //if open new version
                bRet = true;
                Log.TraceExit($"fileName : {wDoc?.FilePath}, return : {bRet}, reason: new virtual document.");
                return bRet;
            }

            //check LastWriteTime first
            bRet = IsFileLastWriteTimeChanged(wDoc);
            if (bRet)
            {
                Log.TraceExit($"fileName : {wDoc?.FilePath}, return : {bRet}, reason: LastWriteTime changed.");
                return bRet;
            }

            //check file metadata
            bRet = IsFileMetadataChanged(wDoc, wOptions);
            if (bRet)
            {
                Log.TraceExit($"fileName : {wDoc?.FilePath}, return : {bRet}, reason: metadata changed.");
                return bRet;
            }

            if (compareHash)
            {
                // The stored hash comes from the document or, failing that, from its profile found
                // by path. If either hash is missing, the file is treated as unchanged.
                string originalFileHash = wDoc.Hash;
                if (string.IsNullOrEmpty(originalFileHash))
                {
                    originalFileHash = WDocProfileManager.GetWDocumentFromPath(wDoc.FilePath)?.Hash;
                }

                if (!string.IsNullOrEmpty(originalFileHash))
                {
                    var hashofOpeningFile = FileUtil.GetFileChecksum(wDoc.FilePath);
                    if (!string.IsNullOrEmpty(hashofOpeningFile) && hashofOpeningFile != originalFileHash)
                    {
                        bRet = true;
                    }
                }
            }
            Log.TraceExit($"fileName : {wDoc?.FilePath}, return : {bRet}.");

            return bRet;
        }
		
		/// <summary>
		/// Needs a file path on the document; the check itself is done by the string overload.
		/// </summary>
		public static bool IsDocumentInRecent(IWCommand wCmd, IWDocument wDoc)
        {
            if (null == wDoc || string.IsNullOrEmpty(wDoc.FilePath))
            {
                return false;
            }

            return IsDocumentInRecent(wCmd, wDoc.FilePath);
        }

        /// <summary>
        /// A containment test, not a prefix test: true when SysWorkFolder.DocumentRoot exists and
        /// appears anywhere in the path, ignoring case under the current culture.
        /// </summary>
        public static bool IsDocumentInRecent(IWCommand wCmd, string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            string cFolderPath = SysWorkFolder.DocumentRoot;
            if (!Directory.Exists(cFolderPath))
            {
                return false;
            }

            if (filePath.IndexOf(cFolderPath, StringComparison.CurrentCultureIgnoreCase) !=
                -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares without a leading dot, so only an extension stored as "pdf", in any case,
        /// matches.
        /// </summary>
        public static bool IsPDF(IWDocument wDoc)
        {
            if (null != wDoc && !string.IsNullOrEmpty(wDoc.DocExtension) &&
                string.Compare(wDoc.DocExtension, "pdf", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// If received wsDoc was updated, true will be returned.
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        static bool IsFileMetadataChanged(IWDocument wDoc, IWOptions wOptions)
        {
            // An extension change counts first. Then the description parsed from the file name,
            // using the format resolved without options, is compared case-insensitively with the
            // document's description after the same character replacement used for file names.
            if (IsFileTypeChanged(wDoc))
            {
                return true;
            }

            string fileFromPath = GetDescriptionFromFileName(wDoc.FilePath, null);
            string descriptionFromWDoc = FileUtil.GetReplacedString(wDoc.Description);

            //In case path is full - description may be truncated. We compare the description from path to document descriptions.
            if (string.Compare(fileFromPath, descriptionFromWDoc, StringComparison.OrdinalIgnoreCase) != 0)
            {
                // A path of exactly MAX_FULLNAME may hold a description shortened by
                // InternalGetFileFullName, so the expected shortened name is rebuilt through that
                // method and compared instead.
                if (wDoc.FilePath.Length == MAX_FULLNAME)
                {
                    string truncatedDescription = GetDescriptionFromFileName(
                        InternalGetFileFullName(wDoc, wDoc.FilePath, wOptions), null);
                    if (string.Compare(fileFromPath, truncatedDescription, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// If filename extension was updated, true will be returned.
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        static bool IsFileTypeChanged(IWDocument wDoc)
        {
            // Counts as changed only when both extensions are present and differ, ignoring case
            // and a leading dot; a missing extension on either side is not a change.
            if (null == wDoc)
            {
                return false;
            }

            //check file extension.
            string fileExtFromPath = FileUtil.GetExtension(wDoc.FilePath).TrimStart('.');
            if (!string.IsNullOrEmpty(fileExtFromPath) && !string.IsNullOrEmpty(wDoc.DocExtension) &&
                string.Compare(fileExtFromPath, wDoc.DocExtension.TrimStart('.'),
                    StringComparison.OrdinalIgnoreCase) !=
                0)
            {
                return true;
            }

            return false;
        }

        static bool IsFileLastWriteTimeChanged(IWDocument wDoc)
        {
            // Uses FileModifyDate when the profile holds IW_FILESYSTEMMODIFYDATE and EditDate
            // otherwise, comparing it with the file's UTC last write time through
            // MiscUtility.IsSameTime. The caller in this class runs IsValidPath first, so the file
            // exists.
            Log.TraceEnter();

            bool bRet = false;

            FileInfo fi = new FileInfo(wDoc.FilePath);
            if (wDoc.GetAttributeValueByID(WSProfileAttributeID.IW_FILESYSTEMMODIFYDATE) != null)
            {
                //O365S Mode which has more precise than LastWriteTimetime (such as 2018-2-5T03:23:06.6574380Z)
                if (MiscUtility.IsSameTime(wDoc.FileModifyDate,
                    fi.LastWriteTimeUtc) != 0)
                {
                    bRet = true;
                }
            }
            else
            {
                //Hub Mode in daldaTia Work Classic
                if (MiscUtility.IsSameTime(wDoc.EditDate, fi.LastWriteTimeUtc) != 0)
                {
                    bRet = true;
                }
            }

            Log.TraceExit($"{wDoc.ID}'s has been changed = {bRet}.");

            return bRet;
        }

        static bool IsValidPath(IWDocument wDoc, IWOptions wOptions)
        {
            // Tries to give the document a usable FilePath and reports whether that file exists,
            // changing FilePath on the document itself. With neither FilePath nor checkout_path,
            // the expected workspace path is adopted only if a file is there. After that,
            // New_CheckoutPath or checkout_path is used.
            if (wDoc == null)
            {
                return false;
            }

            // The error is logged before the repair attempt, even when the repair then succeeds.
            if (string.IsNullOrEmpty(wDoc.FilePath) && string.IsNullOrEmpty(wDoc.checkout_path))
            {
                Log.Error("File Path of wDocument " + wDoc.ID + " is empty!");
                var filePath = GetDocumentFullPath(wDoc, wOptions);

                if (FileUtil.FileExists(filePath) == FileUtil.FileExistResult.fileExisted)
                {
                    wDoc.FilePath = filePath;
                }
            }

            if (string.IsNullOrEmpty(wDoc.FilePath))
            {
                wDoc.FilePath = wDoc.New_CheckoutPath ?? wDoc.checkout_path;
            }
            
            if (string.IsNullOrEmpty(wDoc.FilePath))
            {
                Log.Error("Attemp to reset File Path of wDocument " + wDoc.ID + " failed!");
                return false;
            }

            // Check if Directory exists
            if (string.IsNullOrEmpty(Path.GetDirectoryName(wDoc.FilePath)))
            {
                // A path without a directory part, such as a bare file name, is rejected.
                return false;
            }

            if (FileUtil.FileExists(wDoc.FilePath) == FileUtil.FileExistResult.fileExisted)
            {
                return true;
            }

            Log.Error("IsValidPath : can't find the file " + (wDoc.IsVirtual ? wDoc.VirtualID : wDoc.ID) +
                      "'s path " + wDoc.FilePath + ".");

            return false;
        }
        #endregion

        #region nrl file manager

        /// <summary>
        /// get nrl file name 
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="nrlPath"></param>
        /// <returns></returns>
        public static string GetFormattedNrlFileName(IWDocument wDoc, string nrlPath)
        {
            // Uses the sanitized description plus ".nrl" unless the attachment file-name format is
            // non-empty, in which case that format, filled from the document, is used. The name is
            // combined with nrlPath; on an exception the error is logged and the name built so far
            // is returned.
            string spdelimiter = ".nrl";

            string description = FileUtil.GetReplacedString(wDoc.Description, false);
            string tempFileName = description + spdelimiter;

            string fileNameFormat = GetFormatByType(WServerMgr.Instance.Options,
                IWEnumCaptionFormatType.IW_AttachmentFileNameFormat, string.Empty);

            try
            {
                if (!string.IsNullOrEmpty(fileNameFormat))
                {
                    //clear description, when user specify the formatting with doc number. 
                    tempFileName =
                        GetFormattedString(wDoc, fileNameFormat,
                            IWEnumCaptionFormatType.IW_AttachmentFileNameFormat) +
                        spdelimiter;
                    tempFileName = FileUtil.GetReplacedString(tempFileName, false);
                }

                string absPath = Path.Combine(nrlPath, tempFileName);
                // When the path reaches 255 characters, the description inside the name is
                // shortened by its excess over MAX_PATH plus 5 more characters; a path 10
                // characters over MAX_PATH loses 15 characters of description. This applies only
                // when the name still contains the description text unchanged.
                if (absPath.Length >= 255 && tempFileName.Contains(description))
                {
                    tempFileName = tempFileName.Replace(description, description.Substring(0,
                        description.Length - (absPath.Length - WConstants.Commands.MAX_PATH) -
                        5)); // .. minor will be added to compensate delete operation of GetReplacedString function
                }

                tempFileName = Path.Combine(nrlPath, tempFileName);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.IWCORE, e, "GetFormattedNrlFileName Format string is : " +
                                                                        fileNameFormat);
            }

            return tempFileName;
        }

        /// <summary>
        /// get nrl file name
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="link2Latest"></param>
        /// <returns></returns>
        public static string CreateNrlFile(IWDocument wDoc, bool link2Latest)
        {
            // true and false map to link levels 1 and 0 of GetFormattedNRLFileContent.
            return CreateNrlFile(wDoc, link2Latest ? 1 : 0);
        }

        /// <summary>
        /// get nrl file name
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        public static string CreateNrlFile(IWDocument wDoc)
        {
            // Level -1 gives a link file without a version section.
            return CreateNrlFile(wDoc, -1);
        }

        /// <summary>
        /// get nrl file name
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="link2Latest"></param>
        /// <returns></returns>
        static string CreateNrlFile(IWDocument wDoc, int link2Latest)
        {
            // Writes the link text into the temp work folder, which is created first; a file of
            // the same name is deleted before writing. Returns the file path, or an empty string
            // when no content can be built, as for a null document.
            Log.TraceEnter();

            string strNrl = GetFormattedNRLFileContent(wDoc, link2Latest);
            if (string.IsNullOrEmpty(strNrl))
            {
                Log.TraceExit("Unable to create nrl, due to can't get formated nrl content.");
                return string.Empty;
            }

            string nrlPath = GetTempWorkFolder();

            Directory.CreateDirectory(nrlPath);

            string tempFileName = GetFormattedNrlFileName(wDoc, nrlPath);

            FileUtil.DeleteFile(tempFileName);

            File.WriteAllText(tempFileName, strNrl);


            Log.TraceExit($"return : {tempFileName}");

            return tempFileName;
        }

        #endregion

        #region Check-in check-out check

        /// <summary>
        /// check if need check in when file close.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool ShouldCheckin(string fileName)
        {
            // A file is checked in only when it maps to a profile, unless that profile's
            // NOCHECKINONCLOSE property is "true" or "Y", in any case.
            Log.TraceEnter();

            bool bRet = false;

            IWDocument wDoc = WDocProfileManager.GetWDocumentFromPath(fileName);
            if (wDoc != null)
            {
                bRet = true;

                IWAdditionalProperty property = wDoc.AdditionalProperties.ItemByName(KEYNAME_SHOULDNOTBECHECKEDIN);
                if (property != null &&
                    (string.Compare(property.Value, "true", StringComparison.OrdinalIgnoreCase) == 0 ||
                     string.Compare(property.Value, "Y", StringComparison.OrdinalIgnoreCase) == 0))
                {
                    bRet = false;
                }
            }

            Log.TraceExit($"fileName : {fileName}, should checkin return : {bRet}");

            return bRet;
        }


        /// <summary>
        /// get document object by doc ID 
        /// </summary>
        /// <param name="docID"></param>
        /// <param name="wOptions"></param>
        /// <returns></returns>
        public static IWDocument GetWDocumentFromID(string docID, IWOptions wOptions)
        {
            // Needs SysWorkFolder.DocumentRoot to exist and docID to parse as
            // "database!docnum.version". For "WORK!1234.5" the pattern is "(1234.5).*", and the
            // first matching file under the root's subfolders is then looked up by path.
            if (string.IsNullOrEmpty(docID))
            {
                return null;
            }

            string cFolderPath = SysWorkFolder.DocumentRoot;
            if (!System.IO.Directory.Exists(cFolderPath))
            {
                return null;
            }

            IWDocument wPartialDoc = GetPartialDocumentInfoFromID(docID);
            if (wPartialDoc == null)
            {
                return null;
            }

            string strSearchPattern = string.Format("({0}.{1}).*", wPartialDoc.DocNum, wPartialDoc.VersionNumber);

            return GetWObjectFromPath(DirSearch(cFolderPath, strSearchPattern));
        }

        public static string DirSearch(string dir, string strNumVer)
        {
            // Searches depth-first over the subfolders of dir, so only files inside subfolders can
            // match. In each subfolder, temp files and .prf and .mhc files are skipped, and the
            // first remaining match wins before that subfolder's own subfolders are searched. The
            // pattern is wrapped as "*" + pattern + ".*", and an empty string is returned when
            // nothing matches.
            string filepath = string.Empty;

            // Recursively search all subdirs
            foreach (string d in Directory.GetDirectories(dir))
            {
                string[] files = Directory.GetFiles(d.TrimEnd('\\'), "*" + strNumVer + ".*");
                foreach (string f in files)
                {
                    if (FileUtil.IsTempFile(f))
                    {
                        continue;
                    }

                    // Extensions are compared lower-cased with the invariant culture, so ".PRF" is
                    // skipped as well.
                    string fileExt = FileUtil.GetExtension(f).ToLower(CultureInfo.InvariantCulture);
                    if (fileExt == ".prf" || fileExt == ".mhc")
                    {
                        continue;
                    }

                    filepath = f;
                    break;
                }

                if (string.IsNullOrEmpty(filepath))
                {
                    filepath = DirSearch(d, strNumVer);
                }

                if (!string.IsNullOrEmpty(filepath))
                {
                    break;
                }
            }

            return filepath;
        }
        #endregion

        #region metadata

        /// <summary>
        /// clean metadata in the temp file of the daldaTia folder
        /// </summary>
        /// <param name="virtualDoc"></param>
        public static void ClearnMetaDataInCache(IWDocument virtualDoc, string filePath)
        {
            // Only online virtual documents with an existing local file are handled. The type is
            // reset from the server's mapping for the extension, and editor, creation date, title,
            // creator, group, custom-date, comment and related fields are cleared. The profile is
            // then written to filePath, or to the document's own path when filePath is empty.
            if (virtualDoc != null && virtualDoc.IsOnlineVirtual)
            {
                if (FileUtil.FileExists(virtualDoc.FilePath) == FileUtil.FileExistResult.fileExisted)
                {
                    if (string.IsNullOrEmpty(filePath))
                    {
                        filePath = virtualDoc.FilePath;
                    }

                    // With no server, no mapping or no matching entry, the type becomes null.
                    IWAppType type = virtualDoc.Server?.TypesMapping?.ItemByApp_Extension(virtualDoc.DocExtension);
                    virtualDoc.Type = type?.ID;
                    virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_EDITOR, null);
                    virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_CREATION_DATE, null);
                    virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_TITLE, null);
                    virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_CREATOR, null);

                    WSProfileAttributeID i;
                    // The loops walk enum values in numeric order, so every member declared
                    // between the bounds is cleared, not only the named ones; only attributes that
                    // currently have a value are touched.
                    for (i = WSProfileAttributeID.IW_GROUP1; i <= WSProfileAttributeID.IW_GROUP20; i++)
                    {
                        if (virtualDoc.GetAttributeValueByID(i) != null)
                        {
                            virtualDoc.SetAttributeByID(i, null);
                        }
                    }

                    // Custom dates are reset to DateTime.MinValue rather than null.
                    for (i = WSProfileAttributeID.IW_CUSTOMDATE1; i <= WSProfileAttributeID.IW_CUSTOMDATE4; i++)
                    {
                        if (virtualDoc.GetAttributeValueByID(i) != null)
                        {
                            virtualDoc.SetAttributeByID(i, DateTime.MinValue);
                        }
                    }

                    for (i = WSProfileAttributeID.IW_COMMENT; i <= WSProfileAttributeID.IW_REVISION_COMMENTS; i++)
                    {
                        if (virtualDoc.GetAttributeValueByID(i) != null)
                        {
                            virtualDoc.SetAttributeByID(i, null);
                        }
                    }

                    virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_DESC_SYNC_STATUS, null);
                    if (virtualDoc.GetAttributeValueByID(WSProfileAttributeID.IW_BASE_COUNT) != null)
                    {
                        virtualDoc.SetAttributeByID(WSProfileAttributeID.IW_BASE_COUNT, null);
                    }

                    // The profile is written only after every field has been reset.
                    WDocProfileManager.WriteDocumentProfile(virtualDoc, filePath);
                }
            }
        }
        #endregion

        public static String GetActualFilePathFromTempFile(IWDocument virtualDoc)
        {
            // Returns the path the document's file would have without its ".tmp" extension, so
            // "C:\Work\ab12.tmp" with extension "docx" becomes "C:\Work\ab12.docx"; the file
            // itself is not renamed. An empty FilePath is first filled from checkout_path on the
            // document itself. Other paths are returned unchanged, and on an error it is logged
            // and the original path is returned.
            String ret_val = String.Empty;
            if (virtualDoc == null)
            {
                return ret_val;
            }

            if (string.IsNullOrEmpty(virtualDoc.FilePath))
            {
                virtualDoc.FilePath = virtualDoc.checkout_path;
            }

            if (String.IsNullOrEmpty((virtualDoc.FilePath)))
            {
                return ret_val;
            }

            ret_val = virtualDoc.FilePath;
            try
            {
                if (FileUtil.GetExtension(ret_val).ToLowerInvariant() == ".tmp" &&
                    !string.IsNullOrEmpty(virtualDoc.DocExtension))
                {
                    ret_val = Path.Combine(Path.GetDirectoryName(ret_val),
                        FileUtil.GetFileNameWithoutExtension(ret_val) + "." + virtualDoc.DocExtension);
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.IWCORE, e,
                    "GetActualFilePathFromTempFile: " + virtualDoc.ID);
            }

            return ret_val;
        }
    }
}
