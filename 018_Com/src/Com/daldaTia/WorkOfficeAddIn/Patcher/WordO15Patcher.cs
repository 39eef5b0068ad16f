using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Text;
using Range = Microsoft.Office.Interop.Word.Range;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    internal partial class WordO15Patcher
    {
        #region constant array with values
        /// <summary>
        /// Slot 15 of the extension table that GetWordExtensions builds, filled only in the
        /// before-save table. CompatibleModeMatched compares CompatibilityMode against this
        /// constant, and SaveWordDocumentWatchFormatInstalled passes it as the SaveAs2
        /// compatibility value, so changing it also changes those paths.
        /// </summary>
        private const int WORD2007SAVEFORMATINDEX_PDF = 15;

        /// <summary>
        /// Size of the before-save extension table: slots 0 to 14 come from the index constants
        /// below and slot 15 holds PDF. The other table gets one extra slot, giving 17 entries, of
        /// which indexes 15 and 16 stay null.
        /// </summary>
        private const int NUMBER_OF_WORD_FORMATS = 16;

        /// <summary>
        /// Slot indexes used by GetWordExtensions. Each picks a position in the returned array, so
        /// they must stay distinct and below NUMBER_OF_WORD_FORMATS.
        /// SaveWordDocumentWatchFormatInstalled and CompatibleModeMatched also compare the DOCX and
        /// WORD2003XML values directly with Document.SaveFormat.
        /// </summary>
        private const int WORD2007SAVEFORMATINDEX_DOCX = 0;
        private const int WORD2007SAVEFORMATINDEX_DOCM = 1;
        private const int WORD2007SAVEFORMATINDEX_972003DOC = 2;
        private const int WORD2007SAVEFORMATINDEX_DOTX = 3;
        private const int WORD2007SAVEFORMATINDEX_DOTM = 4;
        private const int WORD2007SAVEFORMATINDEX_972003DOT = 5;
        private const int WORD2007SAVEFORMATINDEX_SINGLEFILEWEB = 6;
        private const int WORD2007SAVEFORMATINDEX_HTML = 7;
        private const int WORD2007SAVEFORMATINDEX_FILTEREDHTML = 8;
        private const int WORD2007SAVEFORMATINDEX_RTF = 9;
        private const int WORD2007SAVEFORMATINDEX_TEXT = 10;
        private const int WORD2007SAVEFORMATINDEX_WORDXML = 11;
        private const int WORD2007SAVEFORMATINDEX_WORD2003XML = 12;
        private const int WORD2016SAVEFORMATINDEX_WORDSTRICTOPENXML = 13;
        private const int WORD2016SAVEFORMATINDEX_OPENDOC_TEXT = 14;

        /// <summary>
        /// Extensions are stored without a leading dot, and several slots share one string. HTML
        /// and filtered HTML both use "html", both XML kinds use "xml", and the strict Open XML
        /// slot reuses the DOCX string, so mapping an extension back to a single index is not
        /// unique. XPS is used only by the extension check in ConvertWORDDocument.
        /// </summary>
        private const string WORD2007EXTENSION_DOCX = "docx";
        private const string WORD2007EXTENSION_DOCM = "docm";
        private const string WORD2007EXTENSION_972003DOC = "doc";
        private const string WORD2007EXTENSION_DOTX = "dotx";
        private const string WORD2007EXTENSION_DOTM = "dotm";
        private const string WORD2007EXTENSION_972003DOT = "dot";
        private const string WORD2007EXTENSION_SINGLEFILEWEB = "mhtml";
        private const string WORD2007EXTENSION_HTML = "html";
        private const string WORD2007EXTENSION_FILTEREDHTML = "html";
        private const string WORD2007EXTENSION_RTF = "rtf";
        private const string WORD2007EXTENSION_TEXT = "txt";
        private const string WORD2007EXTENSION_WORDXML = "xml";
        private const string WORD2007EXTENSION_WORD2003XML = "xml";
        private const string WORD2007EXTENSION_PDF = "pdf";
        private const string WORD2007EXTENSION_XPS = "xps";
        private const string WORD2007EXTENSION_ODT = "odt";

        #endregion
        /// <summary>
        /// Compared with COMException.ErrorCode in OpenDocument, InsertFile and InsertHyperLink,
        /// where a match shows the missing-converter message instead of the generic open or insert
        /// error. The unchecked cast lets a value with the high bit set fit in an int.
        /// </summary>
        private const int ERR_COMMAND_FAILED = unchecked((int)0x800A1066);
        private const string WORD_WINDOW_CLASS_NAME = "OpusApp";
        /// <summary>
        /// Shared Type.Missing passed by ref for every optional interop argument left at Word's
        /// default. Several methods declare a local variable named missing that hides this field
        /// inside their body.
        /// </summary>
        private static object missing = Type.Missing;

        #region Document
        /// <summary>
        /// Returns the active document's full name, or a derived display name for a document that
        /// has no path or whose file FileUtil reports as missing. The derived name comes first from
        /// the leading run of the first paragraph, otherwise from the document's own name.
        /// fileObject receives the active Document and isReadOnly its ReadOnly flag. The result is
        /// empty, with the outs null and false, when nothing is counted or there is no active
        /// document.
        /// </summary>
        internal static string GetActiveDocumentFullName(Microsoft.Office.Interop.Word.Application wdApp, IWOptions wOptions, out bool isReadOnly, out object fileObject)
        {
            Log.TraceEnter();
            string fileFullName = string.Empty;
            fileObject = null;
            isReadOnly = false;
            //
            // this function needs to support saveAs, need to return the current document full name
            //
            if (GetDocumentCount(wdApp,true,false, string.Empty) > 0)
            {
                Document document = GetActiveDocument(wdApp);

                if (document == null)
                {
                    Log.TraceExit("GetActiveDocumentFullName: no active document");
                    return fileFullName;
                }

                try
                {
                    fileObject = document;
                    fileFullName = document.FullName;
                    isReadOnly = document.ReadOnly;

                    // An empty FullName is replaced by the localized blank-document name so the
                    // fallback below always has text to work on.
                    if (string.IsNullOrEmpty(fileFullName))
                    {
                        fileFullName = LocalizableResources.IDS_BLANK_DOCUMENT_NAME;
                    }

                    // Names are derived only for unsaved documents (empty Path) or ones whose file
                    // is reported missing; a saved document on disk keeps its FullName unchanged.
                    if (string.IsNullOrEmpty(document.Path) || FileUtil.FileExists(fileFullName) == FileUtil.FileExistResult.fileNotExisted)
                    {
                        string iMTempFolderPath = SysWorkFolder.DocumentRoot;
                        Paragraphs paragraphs = document.Paragraphs;
                        if (paragraphs != null && paragraphs.Count > 0)
                        {
                            Paragraph wPara = paragraphs[1];
                            if (wPara != null)
                            {
                                Range wRange = wPara.Range;
                                if (wRange != null)
                                {
                                    string tempFileName = string.Empty;
                                    try
                                    {

                                        // Keep the trimmed first paragraph up to the first
                                        // character that is not a letter, digit, space,
                                        // parenthesis, bracket, brace or apostrophe. The length is
                                        // capped at 220 minus the DocumentRoot length, so a
                                        // 40-character root allows at most 180 characters.
                                        // Example: "Quarterly Report: Q3" stops at ':' and gives
                                        // "Quarterly Report". An exception, such as Trim on null
                                        // text, leaves tempFileName empty and triggers the
                                        // fallback.
                                        tempFileName = wRange.Text.Trim();

                                        int i = 0;
                                        for (i = 0; i < tempFileName.Length && i < 220 - iMTempFolderPath.Length; i++)
                                        {
                                            if (tempFileName[i] != ' ' && tempFileName[i] != '(' && tempFileName[i] != ')'
                                                && tempFileName[i] != '[' && tempFileName[i] != ']'
                                                && tempFileName[i] != '{' && tempFileName[i] != '}'
                                                && tempFileName[i] != '\''
                                                && !Char.IsLetterOrDigit(tempFileName, i))
                                            {
                                                break;
                                            }
                                        }
                                        tempFileName = tempFileName.Substring(0, i).Trim();
                                    }
                                    catch { ;}

                                    //Remove all illegal characters.
                                    if (String.IsNullOrEmpty(tempFileName))
                                    {
                                        // Fallback when the paragraph gives nothing: walk the
                                        // current name, skipping spaces and stopping at the first
                                        // non-letter. Reaching index 3 still on letters stores the
                                        // first three characters, and the text from the stop index
                                        // onward is appended. "Document1" therefore yields "Doc" +
                                        // "1" = "Doc1", an all-letter "Memo" yields "Mem", and
                                        // "Doc1" yields only "1". Any exception falls back to the
                                        // full name.
                                        int n = fileFullName.Length;
                                        try
                                        {
                                            int i = 0;
                                            for (i = 0; i < n; i++)
                                            {
                                                if (fileFullName[i] == ' ')
                                                {
                                                    continue;
                                                }

                                                if (!Char.IsLetter(fileFullName, i))
                                                {
                                                    break;
                                                }

                                                if (i == 3)
                                                {
                                                    tempFileName = fileFullName.Substring(0, i);
                                                }
                                            }
                                            tempFileName += fileFullName.Substring(i, n - i);
                                        }
                                        catch
                                        {
                                            tempFileName = fileFullName;
                                        }
                                    }

                                    // The derived name replaces the full name outright, so in this
                                    // case callers can receive a bare name with no folder and
                                    // often no extension.
                                    fileFullName = tempFileName;
                                }
                            }
                        }
                    }

                    ComUtil.ComRelease(document);
                }
                catch (Exception ex)
                {
                    // A COM failure is logged, and the name computed so far is returned. This may
                    // be the raw FullName or the blank-document name.
                    WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex);
                }
            }
            Log.TraceExit("return : " + fileFullName);
            return fileFullName;
        }

        /// <summary>
        /// Uses the Document attached to currentFile when there is one, otherwise looks the file up
        /// by full name among open and protected-view documents, with lookup errors swallowed.
        /// Returns true only for the three older compatibility modes tested below; any other mode,
        /// or no document found, gives false.
        /// </summary>
        internal static bool IsCompatibilityMode(Microsoft.Office.Interop.Word.Application wdApp, global::Com.daldaTia.IWAddinInterfaces.IWAddinFile currentFile)
        {
            Document document = (currentFile?.Object as Document);
            if (document == null)
            {
                document = GetOfficeObjectByFileNameTryCatch(wdApp, currentFile?.FullName) as Document;
            }

            if (document == null)
            {
                return false;
            }

            WdCompatibilityMode modeValue = (WdCompatibilityMode)document.CompatibilityMode;
            if (modeValue == WdCompatibilityMode.wdWord2003 || modeValue == WdCompatibilityMode.wdWord2007 || modeValue == WdCompatibilityMode.wdWord2010)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name without extension for the active document. Saved documents use Name. Unsaved ones
        /// use the first run of word characters and spaces in the first paragraph, so "Hello,
        /// world" gives "Hello", or Name when that run is empty. Returns null when no document is
        /// counted, there is no active document, or an error occurs.
        /// </summary>
        internal static string GetActiveDocumentNameWithoutExtension(Microsoft.Office.Interop.Word.Application wdApp)
        {
            Log.TraceEnter();
            string activeDocNameNoExtension = null;
            try
            {
                if (GetDocumentCount(wdApp,true,false, string.Empty) > 0)
                {
                    Document oWDoc = GetActiveDocument(wdApp);
                    if (oWDoc != null)
                    {
                        int pos; ;
                        if (!string.IsNullOrEmpty(oWDoc.Path))
                        {
                            activeDocNameNoExtension = oWDoc.Name;
                        }
                        else
                        {
                            string firstLine = "";
                            Paragraphs paragraphs = oWDoc.Paragraphs;
                            if (paragraphs != null && paragraphs.Count > 0)
                            {
                                Paragraph firstParagraph = paragraphs[1];
                                if (firstParagraph != null)
                                {
                                    Range objRange = firstParagraph.Range;
                                    if (objRange != null)
                                    {
                                        //get all alphabet letters, digits, and spaces
                                        firstLine = Regex.Match(objRange.Text, @"[\w\d ]+").Value.Trim();
                                    }
                                }
                            }

                            if (firstLine.Length > 0)
                            {
                                activeDocNameNoExtension = firstLine;
                            }
                            else
                            {
                                activeDocNameNoExtension = oWDoc.Name;
                            }
                        }
                        // Only the last extension is stripped, and only when the dot is not the
                        // first character: "Memo.v2.docx" gives "Memo.v2", while ".docx" is kept
                        // whole.
                        pos = activeDocNameNoExtension.LastIndexOf(".");
                        if (pos > 0)
                        {
                            activeDocNameNoExtension = activeDocNameNoExtension.Substring(0, pos);
                        }

                        ComUtil.ComRelease(oWDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "GetActiveDocumentNameWithoutExtension");
            }
            Log.TraceExit();
            return activeDocNameNoExtension;
        }

        /// <summary>
        /// Returns the active document's SaveFormat. GetDocumentSavedFormat yields -1 when there is
        /// no active document or Word reports no documents.
        /// </summary>
        internal static int GetActiveDocumentFileFormat(Microsoft.Office.Interop.Word.Application wdApp)
        {
            Document document = GetActiveDocument(wdApp);
            int fileFormat = GetDocumentSavedFormat(wdApp, document);
            ComUtil.ComRelease(document);
            return fileFormat;
        }

        #endregion
        #region Printing, Page Control

        /// <summary>
        /// Checks a page number against the document's printable page window and returns the page
        /// to use, or 0. The window starts at the primary footer's starting page number for
        /// sectionNum and spans TotalPages pages. pageFrom selects the rule: 0 accepts only numbers
        /// inside the window; 1 returns the window start for numbers outside it; any other value
        /// clamps large numbers to the window end and returns 0 for numbers below the start.
        /// </summary>
        internal static int GetAvailablePages(Microsoft.Office.Interop.Word.Application wdApp, int pageNum, int TotalPages, int pageFrom, int sectionNum)
        {
            Log.TraceEnter();

            int printablePages = 0;

            int pageIncre = 0;

            // Just return some value if sectionNum is 0 manually
            if (sectionNum == 0)
            {
                // Word section indexes start at 1, so 0 would fail in Sections[...].
                // GetPrintPageFrom passes 0 for the start side of a range, and this maps it to the
                // first section.
                sectionNum = 1;
            }

            Document currentDocument = GetActiveDocument(wdApp);
            if (currentDocument == null)
            {
                Log.TraceExit();
                return 0;
            }

            // For a protected document the footer is not read, so the window starts at page 1.
            if (currentDocument.ProtectionType == WdProtectionType.wdNoProtection)
            {
                pageIncre = currentDocument.Sections[sectionNum].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].PageNumbers.StartingNumber;
            }

            // Example: with starting number 5 and TotalPages 10 the window is 5..14. pageNum 20
            // returns 0, 5 and 14 under modes 0, 1 and 2; pageNum 3 returns 0, 5 and 0.
            if (pageIncre == 0)
            {
                pageIncre = 1;
            }
            switch (pageFrom)
            {
                case 0:  // this page range
                    if (pageNum >= pageIncre && pageNum <= TotalPages + pageIncre - 1)
                    {
                        printablePages = pageNum;
                    }
                    break;
                case 1:  // print from
                    if (pageNum >= pageIncre && pageNum <= TotalPages + pageIncre - 1)
                    {
                        printablePages = pageNum;
                    }
                    else
                    {
                        printablePages = pageIncre;
                    }
                    break;
                default:
                    if (pageNum >= pageIncre)
                    {
                        if (pageNum > TotalPages + pageIncre - 1)
                        {
                            printablePages = TotalPages + pageIncre - 1;
                        }
                        else
                        {
                            printablePages = pageNum;
                        }
                    }
                    break;
            }

            ComUtil.ComRelease(currentDocument);

            Log.TraceExit(string.Format("return : {0}", printablePages));
            return printablePages;
        }

        /// <summary>
        /// Counts open documents, plus protected view windows when includeProtectedFile is set. If
        /// the count is zero, showUI is true and a message format is supplied, the message is shown
        /// with the localized word for document placed in {0}. A failure is logged and the count
        /// reached so far is returned, for example the document count alone if reading protected
        /// view windows throws.
        /// </summary>
        internal static int GetDocumentCount(Microsoft.Office.Interop.Word.Application wdApp, bool includeProtectedFile, bool showUI, string NoDocumentOpenedMeg)
        {
            Log.TraceEnter();
            int iCount = 0;
            try
            {
                iCount = wdApp.Documents.Count;
                if (includeProtectedFile)
                {
                    ProtectedViewWindows windows = wdApp.ProtectedViewWindows;
                    iCount += windows.Count;
                }

                if (iCount == 0 & showUI && !string.IsNullOrEmpty(NoDocumentOpenedMeg))
                {
                    iwMessageBox.Show(string.Format(NoDocumentOpenedMeg, LocalizableResources.IDS_DOCUMENT), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "GetDocumentCount");
            }
            Log.TraceExit(string.Format("return : {0}", iCount));
            return iCount;
        }

        /// <summary>
        /// Suggests hyperlink text from the selection. A normal text selection gives its text; an
        /// insertion point or no selection gives empty text. Any other selection, such as an object
        /// or graphic, gives empty text and sets boolShowDefaultLinkText to false. Errors are
        /// logged and the text reached so far is returned.
        /// </summary>
        internal static string GetDocumentDefaultLinkText(Microsoft.Office.Interop.Word.Application wdApp, out bool boolShowDefaultLinkText)
        {
            Log.TraceEnter();
            string docDefaultLinkText = string.Empty;
            boolShowDefaultLinkText = false;
            try
            {
                Selection oSelection = wdApp.Selection;
                //Check what type of selection is active
                if (oSelection.Type == WdSelectionType.wdSelectionNormal)
                {
                    //Normal document text selection
                    docDefaultLinkText = oSelection.Text;
                    boolShowDefaultLinkText = true;
                }
                else if (oSelection.Type == WdSelectionType.wdNoSelection || oSelection.Type == WdSelectionType.wdSelectionIP)
                {
                    //Text insertion point
                    docDefaultLinkText = "";
                    boolShowDefaultLinkText = true;
                }
                else
                {
                    //Not normal text selection or insertion point (For example:object or graphic)
                    boolShowDefaultLinkText = false;
                }

                ComUtil.ComRelease(oSelection);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "GetDocumentDefaultLinkText");
            }
            Log.TraceExit(string.Format("return : {0}, shoeLinkText : {1}", docDefaultLinkText, boolShowDefaultLinkText));
            return docDefaultLinkText;
        }

        internal static IExportOptionsControl GetWordExportOptionsControl()
        {
            // Each call builds a new export options control around fresh default export
            // parameters, so no settings carry over between calls.
            return new WordExportOptionsControl(new ExportWordParameters());
        }

        /// <summary>
        /// Full name for a given Document. A document with a path returns FullName. One without a
        /// path goes through GetActiveDocumentFullName, so the derived name comes from the active
        /// document rather than from oFile. Returns empty when nothing is open, when oFile is not a
        /// Document, or after a logged error.
        /// </summary>
        internal static string GetDocumentFullName(Microsoft.Office.Interop.Word.Application wdApp, IWOptions wOptions, object oFile)
        {
            Log.TraceEnter();
            if (GetDocumentCount(wdApp,true,false, string.Empty) == 0)
            {
                return string.Empty;
            }

            string wFullName = string.Empty;
            try
            {
                Document document = oFile as Document;
                if (document != null)
                {
                    if (string.IsNullOrEmpty(document.Path)) //save copy as case
                    {
                        bool isReadOnly;
                        object fileObject;
                        wFullName = GetActiveDocumentFullName(wdApp, wOptions, out isReadOnly, out fileObject);
                    }
                    else
                    {
                        wFullName = document.FullName;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "GetDocumentFullName");
            }
            Log.TraceExit();
            return wFullName;
        }

        /// <summary>
        /// Finds an open regular document by full name using a case-insensitive ordinal compare;
        /// protected-view documents are not searched. The matching Document is returned unreleased
        /// and becomes the caller's to release, while non-matching ones are released as the loop
        /// passes them. Returns null for a null app, an empty name or no match.
        /// </summary>
        internal static Document GetDocumentObjectByName(Microsoft.Office.Interop.Word.Application wdApp, string fileName)
        {
            if (wdApp == null || string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            Log.TraceEnter();

            if (GetDocumentCount(wdApp,true,false, string.Empty) > 0)
            {
                foreach (Document document in wdApp.Documents)
                {
                    if (document != null && string.Compare(document.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return document;
                    }

                    ComUtil.ComRelease(document);
                }
            }

            Log.TraceExit();
            return null;
        }

        /// <summary>
        /// Returns the Document's SaveFormat, or -1 when the app or object is null, Word has no
        /// documents, or the object is not a Document. The save and compatibility helpers read -1
        /// as "use the current format".
        /// </summary>
        internal static int GetDocumentSavedFormat(Microsoft.Office.Interop.Word.Application wdApp, object oFile)
        {
            Log.TraceEnter();
            if (wdApp == null || oFile == null)
            {
                Log.TraceExit();
                return -1;
            }

            Documents documents = wdApp.Documents;
            if (documents != null && documents.Count > 0)
            {
                Document document = oFile as Document;
                if (document != null)
                {
                    return document.SaveFormat;
                }
            }
            Log.TraceExit();
            return -1;
        }

        internal static string[] GetWordExtensions(bool b4Save)
        {
            string[] wordFormatExts = null;

            if (b4Save)
            {
                // With b4Save the table has 16 slots and slot 15 gets "pdf". Without it the table
                // has 17 slots, and slots 15 and 16 remain null. In both tables index 13 returns
                // "docx", the same as index 0.
                wordFormatExts = new string[NUMBER_OF_WORD_FORMATS];
            }
            else
            {
                wordFormatExts = new string[NUMBER_OF_WORD_FORMATS + 1];
            }

            wordFormatExts[WORD2007SAVEFORMATINDEX_DOCX] = WORD2007EXTENSION_DOCX;
            wordFormatExts[WORD2007SAVEFORMATINDEX_DOCM] = WORD2007EXTENSION_DOCM;
            wordFormatExts[WORD2007SAVEFORMATINDEX_972003DOC] = WORD2007EXTENSION_972003DOC;
            wordFormatExts[WORD2007SAVEFORMATINDEX_DOTX] = WORD2007EXTENSION_DOTX;
            wordFormatExts[WORD2007SAVEFORMATINDEX_DOTM] = WORD2007EXTENSION_DOTM;
            wordFormatExts[WORD2007SAVEFORMATINDEX_972003DOT] = WORD2007EXTENSION_972003DOT;
            wordFormatExts[WORD2007SAVEFORMATINDEX_SINGLEFILEWEB] = WORD2007EXTENSION_SINGLEFILEWEB;
            wordFormatExts[WORD2007SAVEFORMATINDEX_HTML] = WORD2007EXTENSION_HTML;
            wordFormatExts[WORD2007SAVEFORMATINDEX_FILTEREDHTML] = WORD2007EXTENSION_FILTEREDHTML;
            wordFormatExts[WORD2007SAVEFORMATINDEX_RTF] = WORD2007EXTENSION_RTF;
            wordFormatExts[WORD2007SAVEFORMATINDEX_TEXT] = WORD2007EXTENSION_TEXT;
            wordFormatExts[WORD2007SAVEFORMATINDEX_WORDXML] = WORD2007EXTENSION_WORDXML;
            wordFormatExts[WORD2007SAVEFORMATINDEX_WORD2003XML] = WORD2007EXTENSION_WORD2003XML;
            wordFormatExts[WORD2016SAVEFORMATINDEX_WORDSTRICTOPENXML] = WORD2007EXTENSION_DOCX;
            if (b4Save)
            {
                wordFormatExts[WORD2007SAVEFORMATINDEX_PDF] = WORD2007EXTENSION_PDF;
            }
            wordFormatExts[WORD2016SAVEFORMATINDEX_OPENDOC_TEXT] = WORD2007EXTENSION_ODT;

            return wordFormatExts;
        }

        /// <summary>
        /// return the opened document (or protected view document) with the given file name
        /// </summary>
        internal static object GetOfficeObjectByFileName(Microsoft.Office.Interop.Word.Application wdApp, string fileName)
        {
            // Regular documents are searched first, then documents in protected view windows, and
            // the first case-insensitive match is returned unreleased for the caller. An empty
            // name returns an empty string rather than a Document, which callers using "as
            // Document" see as null. No match returns null, and exceptions propagate to the
            // caller.
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            Log.TraceEnter();

            foreach (Document document in wdApp.Documents)
            {
                if (string.Compare(document.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Log.TraceExit();
                    return document;
                }

                ComUtil.ComRelease(document);
            }

            foreach (ProtectedViewWindow protectedViewWindow in wdApp.ProtectedViewWindows)
            {
                Document protectedViewDoc = protectedViewWindow.Document;
                if (string.Compare(protectedViewDoc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Log.Debug("fileName : " + fileName + ", return : valid object");
                    Log.TraceExit();
                    return protectedViewDoc;
                }

                ComUtil.ComRelease(protectedViewWindow);
                ComUtil.ComRelease(protectedViewDoc);
            }

            Log.TraceExit();
            return null;
        }

        private static object GetOfficeObjectByFileNameTryCatch(Microsoft.Office.Interop.Word.Application wdApp, string fileName)
        {
            // Runs the same lookup, but logs any exception under the file name and returns null,
            // so callers treat a failed lookup as "not open".
            try
            {
                return GetOfficeObjectByFileName(wdApp, fileName);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "GetOfficeObjectByFileNameTryCatch: " + fileName);
            }

            return null;
        }

        /// <summary>
        /// Works out how many sheets a print job produces and writes the result to PagesPrinted
        /// after multiplying by CopiesPrinted. PageRange 0 counts the whole document with
        /// printOrder applied, and PageRange 1 counts the pages the selection spans. Every other
        /// value counts one page before the multiplier. Nothing is written when there is no active
        /// document.
        /// </summary>
        internal static void GetPagesPrinted(Microsoft.Office.Interop.Word.Application wdApp, int PageRange, int CopiesPrinted, ref int PagesPrinted, int printOrder)
        {
            Log.TraceEnter();
            Document document = GetActiveDocument(wdApp);
            if (document == null)
            {
                Log.TraceExit();
                return;
            }

            // Saved is captured before ComputeStatistics and written back afterwards when it was
            // true, so counting pages leaves a clean document marked clean.
            bool bisDocSaved = document.Saved;

            int docTotalPages = document.ComputeStatistics(WdStatistic.wdStatisticPages, ref missing);
            if (PageRange == 0)   //all pages
            {
                PagesPrinted = GetRealPrintedPages(1, docTotalPages, printOrder);
            }
            else if (PageRange == 1)  // current page
            {
                // The selection's page count and the page its active end sits on give the span. A
                // selection covering 2 pages and ending on page 7 gives pageFrom 6, so order 0
                // counts 2, and 3 copies make PagesPrinted 6. If the odd/even filter leaves 0, the
                // count is raised to 1.
                Range selectionRange = wdApp.Selection.Range;

                docTotalPages = selectionRange.ComputeStatistics(WdStatistic.wdStatisticPages);  // Counts the pages in the print range.

                int endPageNumber = (int)Convert.ChangeType(selectionRange[WdInformation.wdActiveEndPageNumber], typeof(int));

                int pageFrom = endPageNumber - docTotalPages + 1;

                PagesPrinted = GetRealPrintedPages(pageFrom, endPageNumber, printOrder);

                if (PagesPrinted == 0)
                {
                    PagesPrinted = 1;
                }
            }
            else if (PageRange == 2) // from the first page
            {
                PagesPrinted = 1;
            }
            else if (PageRange == 4) // the pages range
            {
                PagesPrinted = 1;
            }
            else
            {
                PagesPrinted = 1;
            }

            if (bisDocSaved)
            {
                document.Saved = bisDocSaved;
            }
            PagesPrinted *= CopiesPrinted;
            ComUtil.ComRelease(document);
            Log.TraceExit();
        }

        //correctly calculate the number of pages to print
        private static int GetPrintDashPortionPages(Microsoft.Office.Interop.Word.Application wdApp, int dashPos, string sPrintRestPagesRange, int totalPages, int order)
        {
            // Counts pages for one dash part such as "3-5", "p2s1-p4s1" or "s1-s3". Parts with an
            // 's' and no 'p' are section ranges handled by GetPrintSessionRangePages. Other parts
            // get both ends from GetPrintPageFrom, are ordered, and are counted by
            // GetRealPrintedPages. Example: "3-5" in a 10-page document starting at 1 gives 3 for
            // all pages and 2 (pages 3 and 5) for odd pages. Returns 0 for a negative dash
            // position, empty text, zero total pages or a start resolving to 0.
            if (dashPos < 0 || string.IsNullOrEmpty(sPrintRestPagesRange) || totalPages == 0)
            {
                return 0;
            }

            int printedPages = 0;

            int sPos = sPrintRestPagesRange.ToLowerInvariant().IndexOf("s");
            int pPos = sPrintRestPagesRange.ToLowerInvariant().IndexOf("p");
            if (sPos >= 0 && pPos < 0)
            {
                printedPages += GetPrintSessionRangePages(wdApp, sPrintRestPagesRange, order);
            }
            else
            {
                int pageFrom = GetPrintPageFrom(wdApp, dashPos, sPrintRestPagesRange, totalPages, true);
                if (pageFrom > 0)
                {
                    int pageEnd = GetPrintPageFrom(wdApp, dashPos, sPrintRestPagesRange, totalPages, false);
                    if (pageFrom < pageEnd)
                    {
                        printedPages += GetRealPrintedPages(pageFrom, pageEnd, order);
                    }
                    else if (pageFrom == pageEnd)
                    {
                        printedPages += GetRealPrintedPages(pageFrom, pageEnd, order);
                    }
                    else
                    {
                        printedPages += GetRealPrintedPages(pageEnd, pageFrom, order);
                    }
                }
            }
            return printedPages;
        }

        /// <summary>
        /// Using P,S as startchar to get Available pages.
        /// </summary>
        /// <param name="printOrder">-1 : ignore order, 0 : all pages, 1 : odd pages, 2 : even pages</param>
        private static int GetPrintPagesOnPSRange(Microsoft.Office.Interop.Word.Application wdApp, string pagesRange, int TotalPages, int printOrder)
        {
            // Handles a single part that has no comma or dash and is not a plain number. Any 'p'
            // sends it to GetPrintPPosPages in mode 0, where the page must lie inside the window.
            // Otherwise an 's' sends it to GetPrintSPosPages, with order 0 changed to -1 so the
            // raw section page count comes back. Text with neither letter gives 0.
            if (string.IsNullOrEmpty(pagesRange))
            {
                return 0;
            }

            int pPos = pagesRange.ToLowerInvariant().IndexOf("p");
            int sPos = pagesRange.ToLowerInvariant().IndexOf("s");
            // First see if starts with p, 
            if (pPos >= 0)
            {
                return GetPrintPPosPages(wdApp, pPos, sPos, pagesRange, TotalPages, 0, printOrder);
            }

            if (sPos >= 0)
            {
                return GetPrintSPosPages(wdApp, sPos, pagesRange, printOrder == 0 ? -1 : printOrder);
            }
            return 0;
        }
        /// <summary>
        /// Reads a "p&lt;page&gt;" or "p&lt;page&gt;s&lt;section&gt;" part. The digits between 'p'
        /// and 's', or to the end, form the page, and the digits after 's' name the section whose
        /// footer starting number sets the window. For "p3s2" the page is 3 and the section 2, and
        /// GetAvailablePages validates it under the given pageFrom mode. With printOrder 0 to 2 the
        /// page becomes a count of 1 or 0 (page 4 with the odd filter gives 0). With -1 the page
        /// number itself is returned, which GetPrintPageFrom uses as a range end.
        /// </summary>
        private static int GetPrintPPosPages(Microsoft.Office.Interop.Word.Application wdApp, int pPos, int sPos, string pagesRange, int TotalPages, int pageFrom, int printOrder)
        {
            if (pPos < 0)
            {
                return 0;
            }
            //Check whether contains valid page number.
            string sPageRange;
            if (sPos > pPos)
            {
                sPageRange = pagesRange.Substring(pPos + 1, sPos - pPos - 1);
            }
            else
            {
                sPageRange = pagesRange.Substring(pPos + 1);
            }

            if (FileUtil.IsNumeric(sPageRange))
            {
                int nPages;
                if (sPos >= 0)
                {
                    nPages = GetAvailablePages(wdApp,
                                                (int)Convert.ChangeType(sPageRange, typeof(int)),
                                                TotalPages,
                                                pageFrom,
                                                (int)Convert.ChangeType(pagesRange.Substring(sPos + 1), typeof(int)));
                }
                else
                {
                    nPages = GetAvailablePages(wdApp,
                                                (int)Convert.ChangeType(sPageRange, typeof(int)),
                                                TotalPages,
                                                pageFrom,
                                                1);
                }

                if (printOrder >= 0 && nPages > 0)
                {
                    return GetRealPrintedPages(nPages, nPages, printOrder);
                }
                return nPages;
            }
            return 0;
        }

        /// <summary>It only considers section number within print filter.
        /// </summary>
        private static int GetPrintSPosPages(Microsoft.Office.Interop.Word.Application wdApp, int sPos, string pagesRange, int printOrder)
        {
            // Reads "s<section>" and counts that section's pages through GetPrintSessionPages,
            // which clamps a section number past the end to the last section. printOrder -1
            // returns the raw count; other orders filter pages 1..count. For example, 5 pages give
            // 5 for all, 3 for odd and 2 for even. Non-numeric text after 's' gives 0.
            if (sPos < 0)
            {
                return 0;
            }
            //Check whether contains valid page number.
            string sPageRange = pagesRange.Substring(sPos + 1);
            if (FileUtil.IsNumeric(sPageRange))
            {
                int iPages = GetPrintSessionPages(wdApp, (int)Convert.ChangeType(sPageRange, typeof(int)), true);

                if (printOrder == -1)
                {
                    return iPages;
                }
                return GetRealPrintedPages(1, iPages, printOrder);
            }
            return 0;
        }

        /// <summary>
        /// dashPos equal or greater than 0
        /// </summary>
        /// <param name="pageFrom">true, print from, false, print to</param>
        private static int GetPrintPageFrom(Microsoft.Office.Interop.Word.Application wdApp, int dashPos, string strRange, int TotalPages, bool pageFrom)
        {
            // Resolves one end of a dash range to a page number. The start side reads the text
            // before the dash and validates a plain number in mode 1, so a start outside the
            // window becomes the first page. The end side reads the text after the dash in mode 2,
            // so an end that is too large is clamped to the last page. 'p' and 's' parts use the P
            // and S helpers with order -1. Example: "3-40" in a 10-page document gives start 3 and
            // end 10. Exceptions are shown in an error box and the value reached so far, normally
            // 0, is returned.
            Log.TraceEnter();
            int pageNum = 0;
            try
            {
                if (pageFrom == true)  // print from
                {
                    if (dashPos >= 0)  // portion only
                    {
                        string sPortion = strRange.Substring(0, dashPos).ToLowerInvariant();
                        if (FileUtil.IsNumeric(sPortion))
                        {
                            pageNum = GetAvailablePages(wdApp, (int)Convert.ChangeType(sPortion, typeof(int)), TotalPages, 1,0);
                        }
                        else
                        {
                            int pPos = sPortion.IndexOf("p");
                            int sPos = sPortion.IndexOf("s");
                            if (pPos >= 0)
                            {
                                pageNum = GetPrintPPosPages(wdApp, pPos, sPos, sPortion, TotalPages, 1, -1);
                            }
                            else if (sPos >= 0)
                            {
                                pageNum = GetPrintSPosPages(wdApp, sPos, sPortion, -1);
                            }
                            else
                            {
                                return pageNum;
                            }
                        }
                    }
                }
                else   // print to
                {
                    if (dashPos < strRange.Length)  // portion only
                    {
                        string sPortion = strRange.Substring(dashPos + 1).ToLowerInvariant();
                        if (FileUtil.IsNumeric(sPortion))
                        {
                            pageNum = GetAvailablePages(wdApp, (int)Convert.ChangeType(sPortion, typeof(int)), TotalPages, 2, 1);
                        }
                        else
                        {
                            int pPos = sPortion.IndexOf("p");
                            int sPos = sPortion.IndexOf("s");
                            if (pPos >= 0)
                            {
                                pageNum = GetPrintPPosPages(wdApp, pPos, sPos, sPortion, TotalPages, 1, -1);
                            }
                            else if (sPos >= 0)
                            {
                                pageNum = GetPrintSPosPages(wdApp, sPos, sPortion, -1);
                            }
                            else
                            {
                                return pageNum;
                            }
                        }
                    }
                    else if (dashPos == strRange.Length)
                    {
                        int sPos = strRange.ToLowerInvariant().IndexOf("s");
                        int pPos = strRange.ToLowerInvariant().IndexOf("p");
                        int startPageNumber = 0;
                        if (sPos < 0)
                        {
                            Document oWDoc = GetActiveDocument(wdApp);
                            if (oWDoc != null && oWDoc.ProtectionType == WdProtectionType.wdNoProtection)
                            {
                                startPageNumber = oWDoc.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].PageNumbers.StartingNumber;
                                ComUtil.ComRelease(oWDoc);
                            }
                            else
                            {
                                string temp;
                                if (pPos >= 0)
                                {
                                    if (sPos > pPos)
                                    {
                                        temp = strRange.Substring(sPos + 1, strRange.Length - sPos - 1);
                                    }
                                    else
                                    {
                                        temp = strRange.Substring(sPos + 1, pPos - sPos - 1);
                                    }
                                }
                                else
                                {
                                    temp = strRange.Substring(sPos + 1, strRange.Length - sPos - 1);
                                }
                                oWDoc = GetActiveDocument(wdApp);
                                if (oWDoc != null && FileUtil.IsNumeric(temp) && oWDoc.ProtectionType == WdProtectionType.wdNoProtection)
                                {
                                    startPageNumber = oWDoc.Sections[(int)Convert.ChangeType(temp, typeof(int))].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].PageNumbers.StartingNumber;
                                    ComUtil.ComRelease(oWDoc);
                                }
                            }
                            pageNum = TotalPages + startPageNumber - 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(LocalizableResources.ERROR_GETPAGEFROM, ex);
                }
            }
            Log.TraceExit();
            return pageNum;
        }

        //consider the following two cases :
        // 2s 1s
        // 2s 2p
        // If there exists "P", just handle it just one "[Number]P"
        private static int GetPrintSessionRangePages(Microsoft.Office.Interop.Word.Application wdApp, string strRestRange, int order)
        {
            // Counts pages across a section range "s<a>-s<b>", where the 's' before b is optional.
            // The start number follows the first 's' of the text before the dash, and the end is
            // clamped to the document's section count. Each section from a to b adds its
            // GetPrintSessionPages count, filtered by order as if its pages were numbered from 1.
            // Example: counts 4, 3 and 2 with "s1-s3" give 9 for all pages and 2+2+1 = 5 for odd
            // pages. An end below the start, or any 'p' in the text, gives 0.
            Log.TraceEnter();
            int pageFrom, pageEnd;
            int pageTotal = 0;
            string sNumber = "";
            int dashPos = strRestRange.IndexOf("-");
            int pPos = strRestRange.ToLowerInvariant().IndexOf("p");
            int sPos = strRestRange.ToLowerInvariant().IndexOf("s");

            if (sPos >= 0 && pPos < 0)
            {
                string ss = strRestRange.Substring(0, dashPos).ToLowerInvariant();
                sNumber = ss.Substring(ss.IndexOf("s") + 1);
                //get first number
                if (FileUtil.IsNumeric(sNumber))
                {
                    pageFrom = (int)Convert.ChangeType(sNumber, typeof(int));
                    // deal with end section number
                    string temp = strRestRange.Substring(dashPos + 1).ToLowerInvariant();
                    sPos = temp.IndexOf("s");
                    if (sPos >= 0)
                    {
                        sNumber = temp.Substring(sPos + 1);
                    }
                    else
                    {
                        sNumber = temp;
                    }
                    //  Get end section number
                    if (FileUtil.IsNumeric(sNumber))
                    {
                        {
                            int pageEnd1 = (int)Convert.ChangeType(sNumber, typeof(int));

                            Document oWDoc = GetActiveDocument(wdApp);
                            if (oWDoc != null)
                            {
                                Sections oSections = oWDoc.Sections;
                                if (oSections != null && pageEnd1 > oSections.Count)
                                {
                                    pageEnd1 = oSections.Count;
                                    ComUtil.ComRelease(oWDoc);
                                }
                            }

                            if (pageEnd1 >= pageFrom)
                            {
                                ////  calculate how many pages in the range of section 
                                for (pageEnd = pageEnd1, pageFrom = pageFrom; pageFrom <= pageEnd; pageFrom++)
                                {
                                    pageTotal += GetRealPrintedPages(1, GetPrintSessionPages(wdApp, pageFrom, true), order);
                                }

                            }
                        }
                    }
                }
            }
            Log.TraceExit(string.Format("range : {0}, order : {1}, return : {2}", strRestRange, order, pageTotal));
            return pageTotal;
        }
        /// <summary>
        /// Page count of one section, numbered from 1. With checkBound, a number past the end is
        /// clamped to the last section. Numbers outside 1..Count, or having no active document,
        /// give 0. Each section except the last loses one page when it reports more than one, so
        /// three sections reporting 4, 3 and 2 give 3, 2 and 2. The active document is released in
        /// finally.
        /// </summary>
        private static int GetPrintSessionPages(Microsoft.Office.Interop.Word.Application wdApp, int pageNum, bool checkBound)
        {
            Document oWDoc = null;
            try
            {
                oWDoc = GetActiveDocument(wdApp);
                if (oWDoc == null)
                {
                    return 0;
                }

                Sections oSections = oWDoc.Sections;
                if (checkBound && pageNum > oSections.Count)
                {
                    pageNum = oSections.Count;
                }
                // deal with invalid node
                if (pageNum > 0 && pageNum <= oSections.Count)
                {
                    int sPrintOption = oSections[pageNum].Range.ComputeStatistics(WdStatistic.wdStatisticPages);
                    if (pageNum < oSections.Count && sPrintOption > 1)
                    {
                        return sPrintOption -= 1;
                    }
                    return sPrintOption;
                }
            }
            finally
            {
                ComUtil.ComRelease(oWDoc);
            }
            return 0;
        }
        #endregion
        #region Print Pages
        /// <summary>
        /// Counts page numbers in the inclusive span pagesStart..pagesEnd under a filter: 1 counts
        /// odd numbers, 2 even numbers, and 0 all numbers unless pagesStart is 0. Any other order,
        /// including -1, returns 0. Example: 3..7 gives 3 (3, 5, 7) for odd, 2 for even and 5 for
        /// all. A single-page span n..n gives 1 or 0, which is how single pages are filtered.
        /// </summary>
        private static int GetRealPrintedPages(int pagesStart, int pagesEnd, int pageOrder)
        {
            int printedPages = 0;
            switch (pageOrder)
            {
                case 1: // odd pages
                    for (int i = pagesStart; i <= pagesEnd; i++)
                    {
                        if (i % 2 != 0)
                        {
                            printedPages++;
                        }
                    }
                    break;
                case 2: // even pages
                    for (int i = pagesStart; i <= pagesEnd; i++)
                    {
                        if (i % 2 == 0)
                        {
                            printedPages++;
                        }
                    }
                    break;
                case 0: // all pages
                    if (pagesStart != 0)
                        printedPages = pagesEnd - pagesStart + 1;
                    break;
            }
            return printedPages;
        }

        //" Ex. string with: 
        //"  (usually 5 characters in total) 
        //-3,1s1s   
        //-5p,7p   
        //-1s1s,6p   
        //3s2s-3s1p   
        //2p,5s1s   
        //1s
        internal static int GetPrintedPages(Microsoft.Office.Interop.Word.Application wdApp, string Pages, int nOrder/*0: All, 1: Odd Pages, 2: Even Pages*/)
        {
            // Total pages the print range text selects in the active document, filtered by nOrder.
            // The text is treated as one of three shapes: a single part without comma or dash, a
            // single dash part, or a comma list read left to right with each part routed to the
            // helper for its shape. Example: "2,5" in a 10-page document starting at 1 counts
            // pages 2 and 5 for a result of 2, or 1 with the odd filter. Returns 0 for no
            // document, empty text, zero pages or a leading comma.
            Log.TraceEnter();
            int intPrintedPages = 0;

            // See whether exist active document
            if (GetDocumentCount(wdApp,false,false, string.Empty) == 0 || string.IsNullOrEmpty(Pages))
            {
                Log.TraceExit("Can't find active document.");
                return 0;
            }

            // Get total pages
            Document activeDocument = GetActiveDocument(wdApp);
            if (activeDocument == null)
            {
                Log.TraceExit("Can't find active document.");
                return 0;
            }
            int TotalPages = activeDocument.ComputeStatistics(WdStatistic.wdStatisticPages, ref missing);

            ComUtil.ComRelease(activeDocument);

            if (0 == TotalPages)
            {
                return 0;
            }

            // Firstly, check whether exist ","
            int commaPos = Pages.IndexOf(",");
            int dashPos = Pages.IndexOf("-");
            if (commaPos == 0 || commaPos == Pages.Length)
            {
                return 0;
            }
            //1s main range
            //2- Kp
            //2- Ks
            int pPos = 0;
            int sPos = 0;
            int nPages = 0;
            if (commaPos < 0 && dashPos < 0) // no "," and "-"
            {
                ////   (1)single Sections or Pages; no "," and "-"  eg, 1s
                //////pages
                if (FileUtil.IsNumeric(Pages))
                {
                    // A plain number is checked against the window of section 1 in mode 0. A page
                    // outside the window therefore contributes nothing rather than being clamped;
                    // "12" in a 10-page document returns 0.
                    nPages = GetAvailablePages(wdApp, (int)Convert.ChangeType(Pages, typeof(int)), TotalPages, 0, 1);
                    if (nPages > 0)
                    {
                        return GetRealPrintedPages(nPages, nPages, nOrder);
                    }
                }
                else
                //////Sections
                {
                    return GetPrintPagesOnPSRange(wdApp, Pages, TotalPages, nOrder);
                }
            }
            else if (commaPos < 0 && dashPos >= 0) // no "," exist but including "-" eg, 3- to ;15-, -5 cases
            {
                intPrintedPages += GetPrintDashPortionPages(wdApp, dashPos, Pages, TotalPages, nOrder);
            }
            else   // including "," which means there is more than one parameters
            {

                string partial;
                //   Parse printing pages setting for multiple situations
                while (!string.IsNullOrEmpty(Pages) && commaPos >= 0)
                {
                    //   part string before comma  with left trim
                    partial = Pages.Substring(0, commaPos).ToLowerInvariant();

                    //   New settings behind comma with trim
                    Pages = Pages.Substring(commaPos + 1).ToLowerInvariant();

                    dashPos = partial.IndexOf("-");

                    //    (2)single Sections or Pages; no "," and "-"  eg, 1s
                    if (FileUtil.IsNumeric(partial) && dashPos != 0 && dashPos != partial.Length)
                    {
                        nPages = GetAvailablePages(wdApp, (int)Convert.ChangeType(partial, typeof(int)), TotalPages, 0, 1);
                        if (nPages > 0)
                        {
                            intPrintedPages += GetRealPrintedPages(nPages, nPages, nOrder);
                        }
                    }
                    else if (partial.Substring(0, Math.Min(2, partial.Length)).IndexOf("p") >= 0 && dashPos < 0)  // trace string with P tag
                    {
                        intPrintedPages += GetPrintPPosPages(wdApp, partial.IndexOf("p"), partial.IndexOf("s"), partial, TotalPages, 0, nOrder);
                    }
                    else if (partial.Substring(0, Math.Min(2, partial.Length)).IndexOf("s") >= 0 && dashPos < 0)// trace string with S tag
                    {
                        intPrintedPages += GetPrintSPosPages(wdApp, partial.IndexOf("s"), partial, nOrder == 0 ? -1 : nOrder);
                    }
                    else if (dashPos >= 0)    // string including dash, eg, 3-, -3, 3-5
                    {
                        // previous item
                        intPrintedPages += GetPrintDashPortionPages(wdApp, dashPos, partial, TotalPages, nOrder);
                    }
                    else
                    {
                        return intPrintedPages;
                    }

                    // The trimmed remainder is checked next. Without a further comma it is counted
                    // here as the final part (dash, 'p', 's' or plain number), and the loop ends
                    // because commaPos is negative. With a comma left, the loop repeats on it. For
                    // "2,5" the loop body counts "2" and this step counts "5".
                    Pages = Pages.Trim();

                    commaPos = Pages.IndexOf(",");
                    //   Found ","
                    dashPos = Pages.IndexOf("-");
                    if (!FileUtil.IsNumeric(Pages) || dashPos == 0 || dashPos == Pages.Length)
                    {
                        if (commaPos < 0)  // No more "," need to parse
                        {
                            if (dashPos >= 0)  // including dash ~
                            {
                                intPrintedPages += GetPrintDashPortionPages(wdApp, dashPos, Pages, TotalPages, nOrder);
                            }
                            else if ((pPos = Pages.IndexOf("p")) >= 0)  // trace string with P tag
                            {
                                intPrintedPages += GetPrintPPosPages(wdApp, pPos, Pages.IndexOf("s"), Pages, TotalPages, 0, nOrder);
                            }
                            else if ((sPos = Pages.IndexOf("s")) >= 0)// trace string with S tag
                            {
                                intPrintedPages += GetPrintSPosPages(wdApp, sPos, Pages, nOrder == 0 ? -1 : nOrder);
                            }
                            else
                            {
                                return intPrintedPages;
                            }
                        }
                    }
                    else
                    {
                        //   Parse remain sections
                        //   Should note that there is a problem if rest is not sections ********
                        commaPos = Pages.IndexOf(",");

                        if (commaPos < 0)  // No more "," need to parse
                        {
                            if (FileUtil.IsNumeric(Pages))
                            {
                                nPages = GetAvailablePages(wdApp, (int)Convert.ChangeType(Pages, typeof(int)), TotalPages, 0, 1);
                                if (nPages > 0)
                                {
                                    intPrintedPages += GetRealPrintedPages(nPages, nPages, nOrder);
                                }
                            }
                            else if ((pPos = Pages.IndexOf("p")) >= 0)//trace P tag
                            {
                                intPrintedPages += GetPrintPPosPages(wdApp, pPos, Pages.IndexOf("s"), Pages, TotalPages, 0, nOrder);
                            }
                            else
                            {
                                return intPrintedPages;
                            }
                        }
                    }
                }
            }

            return intPrintedPages;
        }
        #endregion
        /// <summary>
        /// Count the total number of printed pages
        /// </summary>
        internal static int GetTotalPrintedPages(Microsoft.Office.Interop.Word.Application wdApp, object oDoc)
        {
            // Page count of the given document, or of the active document when oDoc is not a
            // Document. Returns 0 when no regular document is open, oDoc is null, or no document
            // can be found. The Saved state captured through IsFileSaved is re-applied after
            // ComputeStatistics if it changed. Only the active document fetched here is released;
            // a passed-in Document stays the caller's.
            if (GetDocumentCount(wdApp,false,false, string.Empty) == 0 || oDoc == null)
            {
                return 0;
            }

            bool isActiveViewerRTFDoc = false;
            Document openedDocument = oDoc as Document;
            if (openedDocument == null)
            {
                openedDocument = GetActiveDocument(wdApp);
                isActiveViewerRTFDoc = true;
            }

            if (openedDocument == null)
            {
                return 0;
            }

            bool isFileSaved = IsFileSaved(wdApp, openedDocument);

            int nTotalPrintedPages = openedDocument.ComputeStatistics(WdStatistic.wdStatisticPages, ref missing);

            if (openedDocument.Saved != isFileSaved)
            {
                openedDocument.Saved = isFileSaved;
            }

            if (isActiveViewerRTFDoc)
            {
                ComUtil.ComRelease(openedDocument);
            }

            return nTotalPrintedPages;
        }

        /// <summary>
        /// Writes a copy of the document to newFileName. A document with no unsaved changes is
        /// copied on disk with FileUtil.FileCopy. A modified one is written through
        /// IPersistFile.Save with fRemember false, so the open document stays associated with its
        /// own file. Returns true only when no exception occurred; COM and other errors are logged
        /// and shown in an error box.
        /// </summary>
        internal static bool SaveDocumentCopyAs(Microsoft.Office.Interop.Word.Application wdApp, object objDocument, string newFileName)
        {
            bool bSaveDocCopyAs = false;
            Log.TraceEnter();
            Log.Debug(string.Format("SaveDocumentAsCopy - new file name: {0}", newFileName));
            try
            {

                Document oWordDoc = objDocument as Document;
                if (oWordDoc == null)
                {
                    throw new ArgumentNullException("objDocument");
                }

                if (oWordDoc.Saved)
                {
                    FileUtil.FileCopy(oWordDoc.FullName, newFileName, true);
                } else
                {
                    FileUtil.EnsureDirectoryExists(newFileName, true);
                    ((System.Runtime.InteropServices.ComTypes.IPersistFile)oWordDoc).Save(newFileName, false);
                }

                bSaveDocCopyAs = true;
            }
            catch (COMException cex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARN, cex, "SaveDocumentAsCopy");

                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(cex.Message, cex, "WordO15Patcher::SaveDocumentAsCopy");
                }
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.WARN, e, "SaveDocumentAsCopy");

                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(e, "WordO15Patcher::SaveDocumentAsCopy");
                }
            }
            Log.TraceExit();
            return bSaveDocCopyAs;
        }

        /// <summary>
        /// Reads the last-save-time built-in property through dynamic dispatch and parses its
        /// string form with the current culture. DateTime.MinValue means the property was missing,
        /// empty or not parseable. The finally block restores the Saved flag captured at entry if
        /// it changed. oDocument must be a Document: anything else makes the first Saved read throw
        /// before the try.
        /// </summary>
        internal static DateTime GetLastSaveTime(Microsoft.Office.Interop.Word.Application wdApp, object oDocument)
        {
            DateTime dtLastSave = DateTime.MinValue;
            Document wDocument = oDocument as Document;
            bool isSaved = wDocument.Saved;
            object cpCOMObjectProperties = null;
            try
            {
                cpCOMObjectProperties = wDocument.BuiltInDocumentProperties;

                if (cpCOMObjectProperties != null)
                {
                    dynamic objBuiltInProps = cpCOMObjectProperties;
                    dynamic objLaseSave = objBuiltInProps[WdBuiltInProperty.wdPropertyTimeLastSaved];

                    DateTime.TryParse(objLaseSave?.Value?.ToString() ?? "", out dtLastSave);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "GetLastSaveTime");
            }
            finally
            {
                if (wDocument.Saved != isSaved)
                {
                    wDocument.Saved = isSaved;
                }
            }
            return dtLastSave;
        }


        /// <summary>
        /// Get the object of the Word COM add-in
        /// </summary>
        internal static object GetWrapCommandManager(Microsoft.Office.Interop.Word.Application wdApp)
        {
            // Scans Word's COM add-ins for the one with the ProgId tested below and returns its
            // Object property, or null when that add-in is not loaded. Non-matching add-ins are
            // released; the matching one is left alive because its Object is handed back.
            object wordCommandManager = null;
            foreach (Microsoft.Office.Core.COMAddIn addin in wdApp.COMAddIns)
            {
                if (addin.ProgId == "daldaTia.WordVstoAddIn.15")
                {
                    wordCommandManager = addin.Object;
                    break;
                }
                ComUtil.ComRelease(addin);
            }
            return wordCommandManager;
        }

        ///<summary>Determin if the wOject is the selected document
        /// </summary>
        /// <param name="objDocument"> object to test</param>
        /// <returns>true if it is the selected document</returns>
        internal static bool IsActiveDocument(Microsoft.Office.Interop.Word.Application wdApp, object objDocument)
        {
            // True when objDocument is a Document and == on the interop type finds it to be the
            // same reference as the active document. Returns false when nothing is open, the
            // object is not a Document, or an error is logged.
            Log.TraceEnter();
            bool isActive = false;
            try
            {
                if (GetDocumentCount(wdApp,true,false, string.Empty) > 0)
                {
                    Document wordDocument = objDocument as Document;
                    if (wordDocument != null)
                    {
                        Document activeWordDoc = GetActiveDocument(wdApp);
                        if (activeWordDoc == wordDocument)
                        {
                            isActive = true;
                        }
                        ComUtil.ComRelease(activeWordDoc);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARN, ex, "IsActiveDocument");
            }
            Log.TraceExit();
            return isActive;
        }

        internal static bool IsAnyCheckedoutdaldaTiaFiles(Microsoft.Office.Interop.Word.Application wdApp)
        {
            Log.TraceEnter();
            bool isExistCheckedoutiManFile = false;
            try
            {
                // Returns true as soon as one open regular document passes the base patcher's
                // new-or-checked-out test, which is fed its full name, read-only flag and saved
                // flag. Every document visited is released, including the one that ends the loop.
                // Protected-view documents are not examined because only Documents is walked.
                if (GetDocumentCount(wdApp,false,false, string.Empty) > 0)
                {
                    foreach (Document pDocument in wdApp.Documents)
                    {
                        if (BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile(pDocument.FullName, pDocument.ReadOnly, pDocument.Saved))
                        {
                            isExistCheckedoutiManFile = true;
                            ComUtil.ComRelease(pDocument);
                            break;
                        }
                        ComUtil.ComRelease(pDocument);
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "IsAnydaldaTiaFiles");
            }
            Log.TraceExit(string.Format("return : {0}", isExistCheckedoutiManFile));
            return isExistCheckedoutiManFile;
        }

        internal static bool IsFileReadOnly(object objDocument)
        {
            // Null or non-Document objects count as not read-only.
            Document wDocument = objDocument as Document;
            return wDocument != null && wDocument.ReadOnly;
        }

        internal static bool IsFileReadOnly(Microsoft.Office.Interop.Word.Application wdApp, string filePathToCheck)
        {
            // Looks the path up among regular documents, then protected-view documents, using a
            // case-insensitive ordinal compare, and returns the first match's ReadOnly flag.
            // Returns false when nothing is open, the path is not open, or an error is logged.
            // Each COM object visited is released before moving on or returning.
            if (GetDocumentCount(wdApp,true,false, string.Empty) == 0)
            {
                return false;
            }

            Log.TraceEnter();
            try
            {
                foreach (Document document in wdApp.Documents)
                {
                    if (string.Compare(document.FullName, filePathToCheck, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bool isReadOnly = document.ReadOnly;
                        ComUtil.ComRelease(document);
                        Log.TraceExit();
                        return isReadOnly;
                    }

                    ComUtil.ComRelease(document);
                }

                foreach (ProtectedViewWindow protectedViewWindow in wdApp.ProtectedViewWindows)
                {
                    Document protectedViewDoc = protectedViewWindow.Document;
                    if (protectedViewDoc != null)
                    {
                        if (string.Compare(protectedViewDoc.FullName, filePathToCheck, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bool isReadOnly = protectedViewDoc.ReadOnly;
                            ComUtil.ComRelease(protectedViewDoc);
                            ComUtil.ComRelease(protectedViewWindow);
                            Log.Debug(string.Format("fileName : {0}, return : valid object", filePathToCheck));
                            Log.TraceExit();
                            return isReadOnly;
                        }

                        ComUtil.ComRelease(protectedViewDoc);
                    }
                    ComUtil.ComRelease(protectedViewWindow);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "IsFileReadOnly");
            }
            Log.TraceExit();
            return false;
        }

        /// <summary>
        /// Return true if no document loaded
        /// </summary>
        internal static bool IsFileSaved(Microsoft.Office.Interop.Word.Application wdApp, object oFile)
        {
            //we should not save blank documents
            if (GetDocumentCount(wdApp,true,false, string.Empty) == 0 || oFile == null)
            {
                return true;
            }

            // No open documents, or a null object, counts as saved. Otherwise only a Document
            // whose Saved flag is true counts as saved, so any non-Document object returns false.
            Document document = oFile as Document;

            if (document != null && document.Saved)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saving is allowed when documents are open and no protected view window is active. With
        /// an active protected view window the user is always asked, whatever UI says, and only OK
        /// followed by a successful EnableSaving allows it. With no documents the result is false,
        /// and the no-document message is shown only when UI is set and no protected view window is
        /// active.
        /// </summary>
        internal static bool IsSaveAllowed(Microsoft.Office.Interop.Word.Application wdApp, bool UI)
        {
            Log.TraceEnter();
            bool canSave = false;
            Documents documents = wdApp.Documents;
            if (documents != null && documents.Count > 0)
            {
                if (!IsProtectedViewActivated(wdApp))
                {
                    canSave = true;
                }
                if (!canSave)
                {
                    if (iwMessageBox.Show(LocalizableResources.IDS_PROTECTEDVIEW_SAVE, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK
                        && EnableSaving(wdApp))
                    {
                        canSave = true;
                    }
                }

                ComUtil.ComRelease(documents);
            }
            else
            {
                if (!IsProtectedViewActivated(wdApp))
                {
                    if (UI)
                    {
                        iwMessageBox.Show(string.Format(LocalizableResources.IDS_NO_ACTIVE_DOCUMENT_SAVE, LocalizableResources.IDS_DOCUMENT), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            Log.TraceExit();
            return canSave;
        }

        /// <summary>
        /// Filters an association list against the links a document actually contains. oldStream
        /// holds '*'-terminated items shaped "path?text?...". An item is kept when the text between
        /// its first two '?' is non-empty and its path matches a linked shape, a linked OLE inline
        /// shape, or a LINK, INCLUDETEXT or INCLUDEPICTURE field. Example: "A?1*B?*" keeps "A?1*"
        /// when A is linked and drops "B?" because its text is empty. A document not already open
        /// is opened here and closed again.
        /// </summary>
        internal static string BuilddaldaTiaStream(Microsoft.Office.Interop.Word.Application wdApp, object oDocument, string fileName, string oldStream)
        {
            if (wdApp == null)
            {
                throw new ArgumentNullException("wdApp");
            }

            // newStream starts as oldStream, so an exit before scanning, such as a failed open,
            // returns the unfiltered list.
            string newStream = oldStream;
            bool createdFileObject = false;
            Document wordDocument = oDocument as Document;
            if (wordDocument == null)
            {
                wordDocument = GetDocumentObjectByName(wdApp, fileName);
                // A document found by name is treated as owned here too, and is released at the
                // end along with one opened by this method.
                createdFileObject = true;
            }
            bool bDocOpen = false;
            Log.TraceEnter();
            object oFileName = fileName;
            try
            {
                if (wordDocument == null)
                {
                    wordDocument = wdApp.Documents.Open(ref oFileName,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing);

                    bDocOpen = true;
                    createdFileObject = true;
                }
            }
            catch (COMException cex)
            {
                // One specific COM error code shows the invalid-content message; any other open
                // failure is logged and shown. In both cases wordDocument stays null and the old
                // list is returned.
                if (cex.ErrorCode == unchecked((int)(0x800A03EC)))
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(fileName)), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.MEMORY, cex);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), cex);
                    }
                }
            }

            if (wordDocument == null)
            {
                Log.TraceExit();
                return newStream;
            }

            try
            {
                // The result is reset only once a document is available. Kept items are appended
                // below with their '*' terminator restored.
                newStream = string.Empty;
                string[] associatedlistItems = oldStream.Split('*');

                if (associatedlistItems != null && associatedlistItems.Length > 0)
                {
                    Shapes wdShapes = wordDocument.Shapes;
                    InlineShapes wdInlineShapes = wordDocument.InlineShapes;
                    Fields wdFields = wordDocument.Fields;

                    foreach (string _item in associatedlistItems)
                    {
                        if (string.IsNullOrEmpty(_item))
                        {
                            // Splitting a '*'-terminated list leaves an empty last item. The first
                            // empty item stops the scan, so anything after an empty entry is
                            // dropped; for "A?1**B?2*" only "A?1" is considered.
                            break;
                        }

                        int nFlagPos = _item.IndexOf('?');
                        if (nFlagPos >= 0)
                        {
                            int nSecondFlagPos = _item.IndexOf('?', nFlagPos + 1);
                            if (nSecondFlagPos < 0)
                            {
                                nSecondFlagPos = _item.Length;
                            }

                            if (!string.IsNullOrEmpty(_item.Substring(nFlagPos + 1, nSecondFlagPos - nFlagPos - 1)))
                            {
                                string vLocPath = _item.Substring(0, nFlagPos);
                                if (!string.IsNullOrEmpty(vLocPath))
                                {
                                    bool bFindIt = false;
                                    //
                                    // search for shapes
                                    //
                                    if (wdShapes != null && wdShapes.Count > 0)
                                    {
                                        foreach (Shape oWdShape in wdShapes)
                                        {
                                            LinkFormat linkFormat = oWdShape.LinkFormat;
                                            if (linkFormat != null)
                                            {
                                                if (FileUtil.StringExists(vLocPath, linkFormat.SourceFullName))
                                                {
                                                    ComUtil.ComRelease(oWdShape);
                                                    bFindIt = true;
                                                    break;
                                                }
                                                ComUtil.ComRelease(oWdShape);
                                            }
                                        }
                                    }

                                    //
                                    // search for inline shape
                                    //
                                    if (!bFindIt && wdInlineShapes != null)
                                    {
                                        foreach (InlineShape oWdInlineShape in wdInlineShapes)
                                        {
                                            // Only linked OLE inline shapes are examined. Other
                                            // inline shapes, such as embedded pictures, are
                                            // released and skipped.
                                            if (oWdInlineShape.Type == WdInlineShapeType.wdInlineShapeLinkedOLEObject)
                                            {
                                                LinkFormat linkFormat = oWdInlineShape.LinkFormat;
                                                if (linkFormat == null)
                                                {
                                                    continue;
                                                }
                                                if (FileUtil.StringExists(vLocPath, linkFormat.SourceFullName))
                                                {
                                                    ComUtil.ComRelease(oWdInlineShape);
                                                    bFindIt = true;
                                                    break;
                                                }
                                            }
                                            ComUtil.ComRelease(oWdInlineShape);
                                        }
                                    }

                                    //
                                    // search for fields
                                    //
                                    if (!bFindIt && wdFields != null)
                                    {
                                        foreach (Field field in wdFields)
                                        {
                                            WdFieldType type = field.Type;
                                            // Only LINK, INCLUDETEXT and INCLUDEPICTURE fields are
                                            // checked for the path; every other field is released
                                            // and skipped.
                                            switch (type)
                                            {
                                                case Microsoft.Office.Interop.Word.WdFieldType.wdFieldLink:
                                                case Microsoft.Office.Interop.Word.WdFieldType.wdFieldIncludeText:
                                                case Microsoft.Office.Interop.Word.WdFieldType.wdFieldIncludePicture:
                                                    break;
                                                default:
                                                    ComUtil.ComRelease(field);
                                                    continue;
                                            }
                                            LinkFormat linkFormat = field.LinkFormat;
                                            if (linkFormat == null)
                                            {
                                                continue;
                                            }
                                            // Fields use a culture-sensitive IndexOf of vLocPath
                                            // inside the upper-cased source name, unlike the
                                            // FileUtil.StringExists test used for shapes. A path
                                            // written with lower-case letters therefore matches no
                                            // field.
                                            if (linkFormat.SourceFullName.ToUpperInvariant().IndexOf(vLocPath) >= 0)
                                            {
                                                bFindIt = true;
                                                ComUtil.ComRelease(linkFormat);
                                                ComUtil.ComRelease(field);
                                                break;
                                            }
                                            ComUtil.ComRelease(field);
                                        }
                                    }

                                    if (bFindIt)
                                    {
                                        newStream += _item;
                                        newStream += "*";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (COMException cex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, cex);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), cex);
                }
                // A COM failure during the scan shows the error and restores the original list, so
                // a partly filtered result is not returned from this path.
                newStream = oldStream;
            }

            try
            {
                //close file without saving changes
                if (bDocOpen)
                {
                    object missing = Type.Missing;
                    wordDocument.Close(ref missing, ref missing, ref missing);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "BuilddaldaTiaStream: CloseFile.");
            }

            if (createdFileObject)
            {
                ComUtil.ComRelease(wordDocument);
            }
            Log.TraceExit();
            return newStream;
        }

        internal static bool IsProtectedViewActivated(Microsoft.Office.Interop.Word.Application wdApp)
        {
            // True when any protected view window is the active window. Windows checked before the
            // match are released; the matching one is not.
            bool sendingCommand = false;

            foreach (ProtectedViewWindow protectedWindow in wdApp.ProtectedViewWindows)
            {
                if (protectedWindow.Active)
                {
                    sendingCommand = true;
                    break;
                }

                ComUtil.ComRelease(protectedWindow);
            }

            return sendingCommand;
        }

        internal static bool IsDocumentProtected(Microsoft.Office.Interop.Word.Application wdApp, object oFile)
        {
            // A document counts as protected when some protected view window shows a document with
            // the same full name, compared case-insensitively. When oFile is not a Document the
            // active document is used instead and released at the end. Returns false when no
            // document is available.
            bool isProtected = false;
            bool bwAppDoc = false;
            Document wordDocument = oFile as Document;
            if (wordDocument == null)
            {
                wordDocument = GetActiveDocument(wdApp);
                bwAppDoc = true;
            }

            if (wordDocument == null)
            {
                return false;
            }

            foreach (ProtectedViewWindow protectedViewWindow in wdApp.ProtectedViewWindows)
            {
                Document protectedViewDoc = protectedViewWindow.Document;
                if (protectedViewDoc != null)
                {
                    if (string.Compare(protectedViewDoc.FullName, wordDocument.FullName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ComUtil.ComRelease(protectedViewDoc);
                        ComUtil.ComRelease(protectedViewWindow);
                        isProtected = true;
                        break;
                    }

                    ComUtil.ComRelease(protectedViewDoc);
                }
                ComUtil.ComRelease(protectedViewWindow);
            }

            if (bwAppDoc)
            {
                ComUtil.ComRelease(wordDocument);
            }
            return isProtected;
        }

        internal static bool EnableSaving(Microsoft.Office.Interop.Word.Application wdApp)
        {
            // Calls Edit on the active protected view window, which opens it for editing, and
            // returns true. Errors from Edit are swallowed and the search moves on to the next
            // window. Returns false when no window is active or every Edit failed.
            bool bRet = false;
            foreach (ProtectedViewWindow protectedWindow in wdApp.ProtectedViewWindows)
            {
                bool bDeal = false;
                try
                {
                    if (protectedWindow.Active)
                    {
                        object missing = Type.Missing;
                        protectedWindow.Edit(ref missing, ref missing, ref missing);
                        bRet = true;
                        bDeal = true;
                    }
                }
                catch { ;}
                ComUtil.ComRelease(protectedWindow);
                if (bDeal)
                {
                    break;
                }
            }
            return bRet;
        }

        internal static bool CloseFile(object Doc)
        {
            // Closes a Document with all three Close arguments left at Word's defaults. Returns
            // true when Close returned. Non-Document objects, and a Close that throws, give false,
            // and the exception is logged.
            Log.TraceEnter();
            bool retVal = false;
            try
            {
                Document wDocument = Doc as Document;
                if (wDocument != null)
                {
                    _Document doc = wDocument;
                    {
                        object missing = Type.Missing;
                        doc.Close(ref missing, ref missing, ref missing);
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARN, ex, "CloseFile");
            }
            Log.TraceExit();
            return retVal;
        }

        internal static void CloseMailMergeSource(Microsoft.Office.Interop.Word.Application wdApp)
        {
            // Acts only on the active document, and only when it is a master document or a
            // subdocument; other documents are left untouched and errors are logged.
            Log.TraceEnter();
            try
            {
                Document doc = GetActiveDocument(wdApp);
                if (doc == null)
                {
                    Log.TraceExit();
                    return;
                }

                if (doc.IsMasterDocument || doc.IsSubdocument)
                {
                    Window activeWindow = doc.ActiveWindow;
                    if (activeWindow.ShowSourceDocuments != WdShowSourceDocuments.wdShowSourceDocumentsNone)
                    {
                        //Leaving this document as is can potentially throw an error when we attempt
                        //to close the document owing to the fact that subdocuments are open.
                        //For this reason we will toggle the view state in the current window
                        //to do away with any subdocument views that may be open
                        activeWindow.ShowSourceDocuments = WdShowSourceDocuments.wdShowSourceDocumentsNone;
                    }
                    ComUtil.ComRelease(activeWindow);
                }
                ComUtil.ComRelease(doc);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.WARN, ex, "CloseMailMergeSource");
            }
            Log.TraceExit();
        }

        /// <summary>
        /// Opens fileName unless it is already open as a regular document, in which case 0 is
        /// returned immediately. Print-attachment requests open in a protected view window;
        /// everything else goes through Documents.Open. A document marked final prompts the user,
        /// and Yes clears the flag. Status 1 means Cancel ended up true, and -1 means any caught
        /// failure. COM error codes choose between the missing-converter, invalid-content and
        /// generic open messages.
        /// </summary>
        internal static int OpenDocument(Microsoft.Office.Interop.Word.Application wdApp, string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
        {
            Log.TraceEnter(string.Format("fileName: {0}, wsOpenType: {1}", fileName, wsOpenType));
            int openStatus = 0; // 0: Normal, 1: User cancel, -1: Error
            object objFileName = fileName;
            bool viewOnlyMode = false;
            object oSetAsTemplate = false;

            try
            {
                Document existingDocument = GetDocumentObjectByName(wdApp, fileName);
                if (existingDocument != null)
                {
                    ComUtil.ComRelease(existingDocument);
                    return 0;
                }

                bool bIgnoreRO = false;
                if (wsOpenType == IWEnumAttemptFileOperation.IWAttempOpenForWritingFile)
                {
                    viewOnlyMode = true;
                }
                if (wsOpenType == IWEnumAttemptFileOperation.IWAttempOpenForWritingAsATemplateFile)
                {
                    bIgnoreRO = true;
                }

                // Documents.Open takes FileName, ConfirmConversions, ReadOnly and AddToRecentFiles
                // in that order, with OpenAndRepair in 13th place. Here viewOnlyMode fills
                // ReadOnly, the true value in objIgnoreReadOnlyHint fills AddToRecentFiles, and
                // bIgnoreRO fills OpenAndRepair.
                oSetAsTemplate = viewOnlyMode;
                object oIgnoreRO = bIgnoreRO;

                object confirmConversions = false;
                object missing = Type.Missing;

                try
                {
                    // ConfirmConversions follows the user's current Word option. If reading the
                    // option throws, the initial false is kept.
                    confirmConversions = wdApp.Options.ConfirmConversions;
                }
                catch
                {
                }

                object objIgnoreReadOnlyHint = true;
                object objOpenAndRepair = true;

                if (wsOpenType == IWEnumAttemptFileOperation.IWPrintAttachment)
                {
                    // ProtectedViewWindows.Open takes FileName, AddToRecentFiles,
                    // PasswordDocument, Visible and OpenAndRepair. This call therefore opens the
                    // file visible and added to recent files, with bIgnoreRO as OpenAndRepair. The
                    // path and Final checks below do not run on this route.
                    wdApp.ProtectedViewWindows.Open(ref objFileName, ref objIgnoreReadOnlyHint, ref missing, ref objOpenAndRepair, ref oIgnoreRO);
                }
                else
                {
                    Document wordDocument = wdApp.Documents.Open(ref objFileName,
                        ref confirmConversions,
                        ref oSetAsTemplate,
                        ref objIgnoreReadOnlyHint,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref missing,
                        ref oIgnoreRO,
                        ref missing,
                        ref missing,
                        ref missing);

                    if (wordDocument == null)
                    {
                        throw new Exception(string.Format(LocalizableResources.IDS_COULDNOT_OPEN, fileName));
                    }

                    // An editable open that leaves Path empty sets Cancel, which reaches the
                    // caller through the ref parameter. A Cancel already true on entry also yields
                    // status 1.
                    if (!viewOnlyMode && string.IsNullOrEmpty(wordDocument.Path))
                    {
                        Log.Debug("set Cancel to true, reason: empty Doc.Path after open for editing");
                        Cancel = true;
                    }

                    if (wordDocument.Final)
                    {
                        if (iwMessageBox.Show(
                                string.Format(LocalizableResources.MARKED_AS_FINAL.Replace("\\n", Environment.NewLine).Replace("\\r", "\r"), LocalizableResources.IDS_DOCUMENT) +
                                LocalizableResources.FINAL_EDIT_ANYWAY.Replace("\\n", Environment.NewLine).Replace("\\r", "\r"),
                                LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                        {
                            wordDocument.Final = false;
                        }
                    }

                    try
                    {
                        _ = wordDocument.ReadOnlyRecommended;
                    }
                    catch
                    {

                    }

                    ComUtil.ComRelease(wordDocument);
                }

                if (Cancel)
                {
                    openStatus = 1;
                }
            }
            catch (COMException cex)
            {
                // ERR_COMMAND_FAILED shows the missing-converter text. When ConfirmConversions is
                // off it goes to a logged error box; otherwise it goes to a plain message box with
                // the resource's escaped "\r\n" turned into real new lines.
                if (cex.ErrorCode == ERR_COMMAND_FAILED)
                {
                    if (!wdApp.Options.ConfirmConversions)
                    {
                        WProdCloudLog.PublishException(ExceptionType.INTERNAL, cex);
                        var microsoftSupport = LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r", "\r").Replace("\\n", "\n"); ;
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(microsoftSupport, cex);
                        }
                        openStatus = -1;
                    }
                    else
                    {
                        iwMessageBox.Show(LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r\\n", Environment.NewLine), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        openStatus = -1;
                    }
                }
                else if (cex.ErrorCode == unchecked((int)(0x800A16A0)))
                {
                    iwMessageBox.Show(string.Format(LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(fileName)), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    openStatus = -1;
                }
                else
                {
                    WProdCloudLog.PublishException(ExceptionType.MEMORY, cex);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), cex);
                    }
                    openStatus = -1;
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCOPEN, fileName), ex);
                }
                openStatus = -1;
            }

            Log.TraceExit(string.Format("file name : {0}, return : {1}", fileName, openStatus));
            return openStatus;
        }

        /// <summary>
        /// Opens a document with Word's ConfirmConversions option switched off, restoring the saved
        /// setting after both success and failure. By position, the fourth argument
        /// (AddToRecentFiles) gets false and the tenth (Format) gets nFormat. Failures are logged
        /// and rethrown as a new Exception that carries only the message. The opened Document is
        /// returned for the caller to release.
        /// </summary>
        internal static object OpenPreserveConfirmConversions(Microsoft.Office.Interop.Word.Application wdApp, object strActiveDocumentFullName, int nFormat)
        {
            Log.TraceEnter();
            Microsoft.Office.Interop.Word.Options options = wdApp.Options;
            bool confirmConversions = options.ConfirmConversions;

            bool viewOnlyMode = false;
            object oViewOnly = viewOnlyMode;
            object oFormat = nFormat;
            object tbDoc;
            try
            {
                options.ConfirmConversions = false;
                tbDoc = wdApp.Documents.Open(ref strActiveDocumentFullName,
                    ref missing,
                    ref missing,
                    ref oViewOnly,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref oFormat,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing,
                    ref missing);
                options.ConfirmConversions = confirmConversions;
            }
            catch (Exception ex)
            {
                options.ConfirmConversions = confirmConversions;
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex, "OpenPreserveConfirmConversions");
                throw new Exception(ex.Message);
            }

            Log.Debug(string.Format("fileName : {0}, return : wordDocument is {1}", strActiveDocumentFullName, tbDoc != null ? "valid" : "null"));
            Log.TraceExit();
            return tbDoc;
        }

        /// <summary>
        /// Replaces the selected contents with the clauses that were passed in on the WApplication
        /// </summary>
        /// <returns>true if replacement occured</returns>
        internal static bool ReplaceSelectedContents(Microsoft.Office.Interop.Word.Application wdApp, string clauses)
        {
            //Sending a command to the Word document selection is only supported when the document view is NOT
            //set to PROTECTED VIEW
            try
            {
                // Writes clauses into the document at the selection, unless clauses is empty or a
                // protected view window is active. A selection longer than three characters is
                // overwritten directly. A shorter one, including an insertion point, replaces the
                // whole first paragraph of the selection's range with clauses plus "\r\n"; with
                // "ab" selected inside a paragraph, that whole paragraph becomes the clauses. All
                // errors are swallowed.
                if (string.IsNullOrEmpty(clauses))
                {
                    return false;
                }

                ProtectedViewWindow protectedWindow = null;
                foreach (ProtectedViewWindow _protectedWindow in wdApp.ProtectedViewWindows)
                {
                    if (_protectedWindow.Active)
                    {
                        protectedWindow = _protectedWindow;
                        break;
                    }

                    ComUtil.ComRelease(_protectedWindow);
                }

                if (protectedWindow != null)
                {
                    ComUtil.ComRelease(protectedWindow);
                    return false;
                }

                Selection selection = wdApp.Selection;
                StringBuilder ChkLen = new StringBuilder(selection.Text);

                if (ChkLen.Length > 3)
                {
                    selection.Text = clauses;
                }
                else
                {
                    Range range = selection.Range;
                    if (range != null)
                    {
                        Paragraphs startP = range.Paragraphs;
                        //find first line and replace with LinkedTarget
                        if (startP != null && startP.Count >= 1)
                        {
                            Range tmpR = startP[1].Range;
                            tmpR.Text = clauses + "\r\n";
                            ComUtil.ComRelease(tmpR);
                        }
                        ComUtil.ComRelease(range);
                    }
                }
                ComUtil.ComRelease(selection);
            }
            catch
            {
            }
            return false;
        }

        internal static bool RequestResetClipboardOnFileClose(Microsoft.Office.Interop.Word.Application wdApp, string fileName)
        {
            // Returns true for an unprotected regular document with that name, and false when the
            // app or selection is null, nothing is open, the name is not open, or the document is
            // protected. When the named document has no unsaved changes, the active document is
            // closed and the named file is reopened through OpenPreserveConfirmConversions, using
            // the format GetOpenDocumentType derives from its SaveFormat. The reopened document is
            // marked saved.
            Log.TraceEnter();
            bool bRequestedClipboardReset = false;

            if (wdApp != null && wdApp.Selection != null)
            {
                if (GetDocumentCount(wdApp, false, false, string.Empty) > 0)
                {

                    _Document doc = GetDocumentObjectByName(wdApp, fileName);
                    if (doc == null)
                    {
                        Log.TraceExit();
                        return false;
                    }

                    if (doc.ProtectionType != WdProtectionType.wdNoProtection)
                    {
                        ComUtil.ComRelease(doc);
                        Log.TraceExit();
                        return false;
                    }

                    bRequestedClipboardReset = true;

                    if (doc.Saved)
                    {
                        int iSaveFormat;
                        int iOpenAsFormat = doc.SaveFormat;
                        iSaveFormat = GetOpenDocumentType(wdApp, iOpenAsFormat);

                        // The full name is read before anything is closed because the named
                        // document may itself be the active document closed on the next step.
                        string sDocFullName = doc.FullName;
                        Document cpDoc = GetActiveDocument(wdApp);
                        ((_Document)cpDoc)?.Close(ref missing, ref missing, ref missing);
                        Document activeDoc = OpenPreserveConfirmConversions(wdApp, sDocFullName, iSaveFormat) as Document;

                        if (activeDoc != null)
                        {
                            activeDoc.Saved = true;
                            ComUtil.ComRelease(activeDoc);
                        }

                        ComUtil.ComRelease(cpDoc);
                    }

                    ComUtil.ComRelease(doc);
                }

            }

            Log.TraceExit();
            return bRequestedClipboardReset;
        }

        /// <summary>
        /// Returns false with needToConvert true only when the document's SaveFormat and fileFormat
        /// both equal WORD2007SAVEFORMATINDEX_WORD2003XML and CompatibilityMode differs from
        /// WORD2007SAVEFORMATINDEX_PDF; every other case, including non-Documents, returns true
        /// with needToConvert false. fileFormat -1 means the current SaveFormat. In the false case
        /// a stored answer may clear needToConvert without asking. If no answer is stored and
        /// uiVisible is true, any reply but Yes clears it, and a ticked don't-ask box with a
        /// non-Cancel reply stores 1 or 0.
        /// </summary>
        private static bool CompatibleModeMatched(object objDocument, int fileFormat, bool uiVisible, out bool needToConvert)
        {
            Log.TraceEnter();
            bool bRet = true;
            needToConvert = false;

            Document wordDocument = objDocument as Document;
            if (wordDocument == null)
            {
                return bRet;
            }
            if (fileFormat == -1)
            {
                fileFormat = wordDocument.SaveFormat;
            }

            if (wordDocument.SaveFormat != fileFormat || wordDocument.CompatibilityMode != WORD2007SAVEFORMATINDEX_PDF)
            {
                if (wordDocument.SaveFormat == WORD2007SAVEFORMATINDEX_WORD2003XML &&
                    fileFormat == WORD2007SAVEFORMATINDEX_WORD2003XML &&
                    wordDocument.CompatibilityMode != WORD2007SAVEFORMATINDEX_PDF)
                {
                    bRet = false;
                    needToConvert = true;
                    if (uiVisible && ShouldShowFormConversionForm(ref needToConvert))
                    {
                        string checkValidityQuestion = LocalizableResources.WD_COMPATIBILITY_MODE;
                        bool showAgain = false;
                        DialogResult wsRes = iwMessageBox.Show(checkValidityQuestion.Replace("\\r\\n", "\r\n"), LocalizableResources._DALDATIA_NORMAL, LocalizableResources.IDS_DONOT_ASK_ME, LocalizableResources.IDS_YES, LocalizableResources.IDS_NO, ref showAgain);
                        if (wsRes != DialogResult.Yes)
                        {
                            needToConvert = false;
                        }

                        if (showAgain && wsRes != System.Windows.Forms.DialogResult.Cancel)
                        {
                            //save user's choice to registry
                            using (IfIWorkRegistryKey keyWinWord = IWorkRegistry.CurrentUser.Invoke().CreateSubKey("Software\\daldaTia\\Work\\10.0\\Client\\Office\\Forms\\WINWORD", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                            {
                                if(keyWinWord != null)
                                {
                                    keyWinWord.SetValue("imUpgradeFormat", needToConvert ? 1 : 0);
                                }
                            }
                        }
                    }
                }
            }

            Log.TraceExit();
            return bRet;
        }

        /// <summary>
        /// Reads the stored upgrade answer from the per-user forms key, defaulting to -1. A missing
        /// key or -1 means ask. Any other value suppresses the prompt, and 0 also clears
        /// needToConvert; a stored 1 skips the prompt and leaves needToConvert true. A value that
        /// does not parse as an integer becomes 0 through TryParse, so it acts like a stored "no".
        /// </summary>
        private static bool ShouldShowFormConversionForm(ref bool needToConvert)
        {
            bool bRet = true;

            using (IfIWorkRegistryKey keyWinWord = IWorkRegistry.CurrentUser.Invoke().OpenSubKey("Software\\daldaTia\\Work\\10.0\\Client\\Office\\Forms\\WINWORD", false))
            {
                if(keyWinWord != null)
                {
                    int iValue;
                    int.TryParse((keyWinWord.GetValue("imUpgradeFormat", -1)).ToString(), out iValue);

                    if (iValue == 0)
                    {
                        needToConvert = false;
                    }

                    if (iValue != -1)
                    {
                        bRet = false;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Saves the document, or the active one, under newFileName in fileFormat, where -1 means
        /// its current SaveFormat, and reports success by whether the target exists afterwards.
        /// Names longer than 255 characters are not saved. Switching from the DOCX index to the
        /// WORD2003XML index, the reverse switch, or a same-format case flagged by
        /// CompatibleModeMatched uses SaveAs2. Everything else uses SaveAs. Errors are logged and
        /// shown, not thrown.
        /// </summary>
        internal static bool SaveWordDocumentWatchFormatInstalled(Microsoft.Office.Interop.Word.Application wdApp, object objDocument, string newFileName, int fileFormat, bool uiVisible = true)
        {
            Log.TraceEnter();
            Log.Debug(string.Format("SaveDocumentWatchFormatInstalled - new file name: {0}", newFileName));
            object addToRecentFiles = true;

            // Existence is sampled before saving. If the target already existed it is not checked
            // again, so the method returns true regardless of how the save went; only a target
            // that did not exist beforehand is looked up again at the end.
            int fileExistResult = FileUtil.FileExists(newFileName);
            if (newFileName.Length > 255)
            {
                Log.Debug("*** New file name is longer than 255 characters, aborting.");
            }
            else
            {
                try
                {
                    bool mustClose = false;
                    Document oDoc = objDocument as Document;
                    if (oDoc == null)
                    {
                        oDoc = GetActiveDocument(wdApp);
                        mustClose = true;
                    }

                    if (oDoc == null)
                    {
                        return false;
                    }

                    string docToClose = oDoc.FullName;
                    Log.Debug("document to be closed is " + docToClose);
                    // This value goes into SaveAs2's last position, which is CompatibilityMode. It
                    // stays 0 unless a conversion case sets it to WORD2007SAVEFORMATINDEX_PDF.
                    object readOnlyRecommended = 0;

                    bool needConvert = false;

                    if (fileFormat == -1)
                    {
                        fileFormat = oDoc.SaveFormat;
                    }

                    if (oDoc.SaveFormat != fileFormat)
                    {
                        if (oDoc.SaveFormat == WORD2007SAVEFORMATINDEX_DOCX && fileFormat == WORD2007SAVEFORMATINDEX_WORD2003XML)
                        {
                            readOnlyRecommended = WORD2007SAVEFORMATINDEX_PDF;
                            needConvert = true;
                        }
                        else if (oDoc.SaveFormat == WORD2007SAVEFORMATINDEX_WORD2003XML && fileFormat == WORD2007SAVEFORMATINDEX_DOCX)
                        {
                            needConvert = true;
        }
                    }
                    else if (CompatibleModeMatched(oDoc, fileFormat, uiVisible, out needConvert)==false 
                        && needConvert)
                    {
                        readOnlyRecommended = WORD2007SAVEFORMATINDEX_PDF;
                    }
                    FileUtil.EnsureDirectoryExists(newFileName, true);
                    object oNewFileName = newFileName;
                    object oFileFormat = fileFormat;

                    if (needConvert)
                    {
                        // SaveAs2 takes the same leading arguments as SaveAs plus
                        // CompatibilityMode at the end. AddToRecentFiles is true in both calls.
                        oDoc.SaveAs2(ref oNewFileName, ref oFileFormat, ref missing, ref missing, ref addToRecentFiles, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref readOnlyRecommended);
            }
                    else
                    {
                        oDoc.SaveAs(ref oNewFileName, ref oFileFormat, ref missing, ref missing, ref addToRecentFiles, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                    }
                    // Only an active document fetched here is released; a passed-in Document
                    // remains the caller's.
                    if (mustClose)
                    {
                        ComUtil.ComRelease(oDoc);
                    }
                }
                catch (Exception ex)
                {
                    {
                        WProdCloudLog.PublishException(ExceptionType.WARN, ex, "SaveWordDocumentWatchFormatInstalled");
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(ex, "WordO15Patcher::SetIWLinFile");
                        }
                    }
                }
            }
            if (fileExistResult == FileUtil.FileExistResult.fileNotExisted)
            {
                fileExistResult = FileUtil.FileExists(newFileName);
                Log.Info(string.Format("New file created at {0}", newFileName));
            }
            bool bRet = fileExistResult == FileUtil.FileExistResult.fileExisted;
            Log.Debug(string.Format("NewFileName : {0} , return : {1}", newFileName, bRet ? "succeeded" : "failed"));
            Log.TraceExit();
            return bRet;
        }

        ///<summary>Save Document
        /// </summary>
        /// <returns>bool</returns>
        internal static bool SavingDocument(Microsoft.Office.Interop.Word.Application wdApp, object objDocument)
        {
            // Saves a Document in place and returns true when Save did not throw. Returns false
            // when Word has no documents, the object is not a Document, or the save fails, which
            // is logged. The Saved flag read afterwards only feeds the trace.
            Log.TraceEnter();
            bool saved = false;
            bool bisDocSaved = false;
            Documents documents = wdApp.Documents;
            if (documents != null && documents.Count > 0)
            {
                try
                {
                    Document sptDocument = objDocument as Document;
                    if (sptDocument != null)
                    {
                        sptDocument.Save();
                        bisDocSaved = sptDocument.Saved;
                        saved = true;
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "SavingDocument");
                }
            }
            Log.TraceExit(string.Format("return : {0}, file is saved: {1}", saved, bisDocSaved));
            return saved;
        }

        /// <summary>
        /// Adds the file at the selection as a picture when it exists on disk and a document is
        /// open. The insert action embeds it and then deletes the source if it is read-only; a
        /// picture Word rejects shows a not-a-picture message. The link actions first require the
        /// active document to pass the document manager's check, then insert a linked picture that
        /// is also saved with the document only in the ranged variant. Returns true once the branch
        /// completes, including after a rejected insert.
        /// </summary>
        internal static bool InsertPicture(Microsoft.Office.Interop.Word.Application wdApp, Com.daldaTia.IWAddinInterfaces.IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            if (wsFile == null)
            {
                return false;
            }

            Log.TraceEnter();
            bool isAdded = false;
            object missing = Type.Missing;

            if (wdApp == null)
            {
                throw new ArgumentNullException("wdApp");
            }

            if (wdApp.Documents.Count == 0)
            {
                Log.TraceExit();
                return false;
            }

            if (FileUtil.FileExists(wsFile.FullName) == FileUtil.FileExistResult.fileExisted)
            {
                try
                {
                    if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWActionInsertPicture)
                    {
                        object oTrue = true;
                        object oFalse = false;
                        try // when drop and cache from daldaTia desktop, need to close the desktop first as the file is temp file.
                        {
                            // InlineShapes.AddPicture takes FileName, LinkToFile, SaveWithDocument
                            // and Range. Here LinkToFile is false, SaveWithDocument is true, and
                            // Range is left so the picture goes at the selection.
                            wdApp.Selection.InlineShapes.AddPicture(wsFile.FullName, ref oFalse, ref oTrue, ref missing);
                        }
                        catch
                        {
                            iwMessageBox.Show(LocalizableResources.IDS_NOTAPICTURE, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        if (FileUtil.FileExists(wsFile.FullName) == FileUtil.FileExistResult.fileExisted)
                        {
                            if (FileUtil.IsReadOnly(wsFile.FullName))
                            {
                                FileUtil.DeleteFile(wsFile.FullName);
                            }
                        }
                    }
                    else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWLinkPicture || enumAttemptFileOperation == IWEnumAttemptFileOperation.IWLinkPictureWithRange)
                    {

                        Document activeDoc = GetActiveDocument(wdApp);
                        if (!WDocumentManager.IsWorkSiteDocument(activeDoc?.FullName, out _))
                        {
                            iwMessageBox.Show(LocalizableResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            ComUtil.ComRelease(activeDoc);
                            Log.TraceExit();
                            return false;
                        }

                        ComUtil.ComRelease(activeDoc);

                        object oLinkToFile = true;
                        object oSaveWithDoc = false;
                        InlineShapes oInlineShapes = wdApp.Selection.InlineShapes;
                        if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWLinkPictureWithRange)
                        {
                            oInlineShapes.AddPicture(wsFile.FullName, ref oLinkToFile, ref oLinkToFile, ref missing);
                        }
                        else
                        {
                            oInlineShapes.AddPicture(wsFile.FullName, ref oLinkToFile, ref oSaveWithDoc, ref missing);
                        }
                    }
                    isAdded = true;
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(ex, "WordO15Patcher::InsertPicture");
                    }
                }
            }
            Log.TraceExit();
            return isAdded;
        }

        /// <summary>
        /// With the file on disk and a document open, either inserts the file's contents at the
        /// selection or, for the link actions, adds an INCLUDETEXT field there whose link source is
        /// the file. Linking first requires the active document to pass the document manager's
        /// check. ConfirmConversions is read first and written back after the plain insert and in
        /// both catch blocks. COM error codes select the missing-converter, invalid-content or
        /// generic insert message.
        /// </summary>
        internal static bool InsertFile(Microsoft.Office.Interop.Word.Application wdApp, IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            if (wsFile == null)
            {
                return false;
            }

            Log.TraceEnter();
            bool bIsAddedFile = false;

            if (wdApp == null)
            {
                throw (new ArgumentNullException("wdApp"));
            }

            Documents documents = wdApp.Documents;

            if (documents != null && documents.Count == 0)
            {
                Log.TraceExit();
                return false;
            }

            object missing = Type.Missing;

            Options oWDocOptions = wdApp.Options;

            bool bOldConfirmConversionsSetting = oWDocOptions.ConfirmConversions;

            if (FileUtil.FileExists(wsFile.FullName) == FileUtil.FileExistResult.fileExisted)
            {
                try
                {
                    Selection selection = wdApp.Selection;
                    if (enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionInsertFileAsNewRun)
                    {
                        // Selection.InsertFile takes FileName, Range, ConfirmConversions, Link and
                        // Attachment. oFalse holds true and fills ConfirmConversions.
                        object oFalse = true;

                        selection.InsertFile(wsFile.FullName, ref missing, ref oFalse, ref missing, ref missing);
                        oWDocOptions.ConfirmConversions = bOldConfirmConversionsSetting;
                    }
                    else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionLinkFile || enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionLinkFileWithRange)
                    {
                        Document activeDocument = GetActiveDocument(wdApp);
                        if (!WDocumentManager.IsWorkSiteDocument(activeDocument?.FullName, out _))
                        {
                            ComUtil.ComRelease(activeDocument);
                            iwMessageBox.Show(LocalizableResources.IDS_OLELINKSONLYINDALDATIADOCUMENTS, LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            Log.TraceExit();
                            return false;
                        }

                        Range oRange = selection.Range;
            // Fields.Add gets only the range and the INCLUDETEXT type. LinkFormat.SourceFullName
            // then points the new field at the file.
            object oFieldType = WdFieldType.wdFieldIncludeText;
                        Field oWordField = activeDocument?.Fields.Add(oRange, ref oFieldType, ref missing, ref missing);
                        if (oWordField != null)
                    {
                            LinkFormat oLink = oWordField.LinkFormat;
                            if (oLink != null)
                            {
                                oLink.SourceFullName = wsFile.FullName;
                                ComUtil.ComRelease(oWordField);
                            }
                        }

                        ComUtil.ComRelease(oRange);
                        ComUtil.ComRelease(activeDocument);
                    }

                    bIsAddedFile = true;
                }

                catch (COMException cex)
                {
                    oWDocOptions.ConfirmConversions = bOldConfirmConversionsSetting;
                    if (cex.ErrorCode == ERR_COMMAND_FAILED)
                    {
                        iwMessageBox.Show(LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r", "\n"), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (cex.ErrorCode == unchecked((int)(0x800A16A0)))
                    {
                        iwMessageBox.Show(string.Format(LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(wsFile.FullName.ToString())), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        WProdCloudLog.PublishException(ExceptionType.MEMORY, cex);
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTFILE, wsFile.FullName), cex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    oWDocOptions.ConfirmConversions = bOldConfirmConversionsSetting;
                    WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTFILE, wsFile.FullName), ex);
                    }
                }
            }

            Log.Debug(string.Format("return : {0}", bIsAddedFile));
            Log.TraceExit();
            return bIsAddedFile;
        }

        /// <summary>
        /// Adds a hyperlink to wsFile.LinkedTarget at the selection for the no-bookmark and link
        /// actions. Other actions, or an empty LinkedTarget, insert nothing and return false.
        /// Hyperlinks.Add takes Anchor, Address, SubAddress, ScreenTip and TextToDisplay. For text
        /// selections, insertion points or no selection, the file name goes in ScreenTip and
        /// LinkDisplayText, if set, becomes the shown text. For other selections the file name is
        /// passed as SubAddress.
        /// </summary>
        internal static bool InsertHyperLink(Microsoft.Office.Interop.Word.Application wdApp, Com.daldaTia.IWAddinInterfaces.IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            if (wsFile == null)
            {
                return false;
            }

            Log.TraceEnter();

            if (wdApp == null)
            {
                throw new ArgumentNullException("wdApp");
            }



            Documents documents = wdApp.Documents;

            if (documents != null && documents.Count == 0)
            {
                Log.TraceExit();
                return false;
            }

            bool linkInserted = false;
            object missing = Type.Missing;
            if (wsFile.LinkedTarget.Length > 0)
            {
                try
                {
                    if (enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionInsertWithNoBookMark ||
                        enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionLinkFile ||
                        enumAttemptFileOperation == IWEnumAttemptFileOperation.WActionLinkFileWithRange)
                    {
                        Selection selection = wdApp.Selection;
                        Range range = selection.Range;
                        object address = wsFile.LinkedTarget;
                        object subAddress = wsFile.Name;
                        Document activeDoc = GetActiveDocument(wdApp);
                        Hyperlinks hyperlinks = activeDoc?.Hyperlinks;

                        Hyperlink oLink;
                        if (selection.Type == WdSelectionType.wdSelectionNormal ||
                            selection.Type == WdSelectionType.wdSelectionIP ||
                            selection.Type == WdSelectionType.wdNoSelection)
                        { //Normal document text selection //Text insertion point
                            oLink = hyperlinks?.Add(range, ref address, ref missing, ref subAddress, ref missing, ref missing);
                            if (oLink != null && !string.IsNullOrEmpty(wsFile.LinkDisplayText))
                            {
                                oLink.TextToDisplay = wsFile.LinkDisplayText;
                            }
                        }
                        else
                        {
                            oLink = hyperlinks?.Add(range, ref address, ref subAddress, ref missing, ref missing, ref missing);
                        }

                        Log.Debug(string.Format("fileFullName : {0}, fileOp : {1}, return : {2}", wsFile != null ? wsFile.FullName : "", enumAttemptFileOperation, linkInserted));
                        linkInserted = true;
                        ComUtil.ComRelease(selection);
                        ComUtil.ComRelease(range);
                        ComUtil.ComRelease(oLink);
                        ComUtil.ComRelease(activeDoc);

                    }
                }
                catch (COMException cex)
                {
                    if (cex.ErrorCode == ERR_COMMAND_FAILED)
                    {
                        iwMessageBox.Show(LocalizableResources.IDS_MISSING_CONVERTER.Replace("\\r", "\n"), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        WProdCloudLog.PublishException(ExceptionType.MEMORY, cex);
                        using (new EnableThemingInScope(true))
                        {
                            iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), cex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                    using (new EnableThemingInScope(true))
                    {
                        iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), ex);
                    }
                }
            }
            else
            {
                Log.Debug(string.Format("fileFullName : {0}, fileOp : {1}, return : {2} : can't insert, due to the ParentName is empty.",
                    wsFile != null ? wsFile.FullName : "", enumAttemptFileOperation, linkInserted));
            }

            Log.TraceExit();
            return linkInserted;
        }

        /// <summary>
        /// Supplies the original and revised documents for compare or combine. Each is taken from
        /// the open documents, including protected view, when present; otherwise it is opened
        /// through InternalOpenDocument. openOrig and openRev report which ones were opened here so
        /// the caller can close them. Both documents stay null when either option file is missing.
        /// The fifth InternalOpenDocument argument is true for the document named by the
        /// destination option.
        /// </summary>
        private static void GetDocuments4Compare(Microsoft.Office.Interop.Word.Application wdApp, IWAddinCompareOptions options, out Document orig, out Document Revd, out bool openOrig, out bool openRev)
        {
            Document origWDoc = null;
            Revd = null;

            orig = origWDoc;
            openOrig = openRev = false;

            if (options.OriginalDocument == null || options.RevisedDocument == null)
            {
                return;
            }

            //looking for opend file
            orig = GetOfficeObjectByFileNameTryCatch(wdApp, options.OriginalDocument.FullName) as Document;
            if (orig == null)
            {
                //open file if it is not opened.
                orig = InternalOpenDocument(wdApp, options.OriginalDocument.FullName, options.OriginalDocument.ReadOnly,
                    false, options.destination == WordCompareDestination.wdCompareDestinationOriginal, false);

                openOrig = true;
            }

            Revd = GetOfficeObjectByFileNameTryCatch(wdApp, options.RevisedDocument.FullName) as Document;
            if (Revd == null)
            {
                //open file if it is not opened.
                Revd = InternalOpenDocument(wdApp, options.RevisedDocument.FullName, options.RevisedDocument.ReadOnly,
                    false, options.destination == WordCompareDestination.wdCompareDestinationRevised, false);
                openRev = true;
            }
        }

        /// <summary>
        /// Runs Word's CompareDocuments on the pair from GetDocuments4Compare after raising the
        /// merge event with the compare action. Documents opened for this call are closed without
        /// saving unless the result carries the same full name. Returns the result document, or
        /// null on missing inputs, cancellation or a shown error. ScreenUpdating is switched back
        /// on at the end.
        /// </summary>
        internal static object CompareDocument(Microsoft.Office.Interop.Word.Application wdApp, Com.daldaTia.IWAddinInterfaces.IWAddinCommandRaiseEventExtension cmdExtensibility, Com.daldaTia.IWAddinInterfaces.IWAddinCompareOptions options)
        {
            Log.TraceEnter();

            bool openOrig = false;
            bool openRev = false;
            Document origWDoc = null;
            Document RevdWDoc = null;
            Document cmpDoc = null;

            try
            {
                GetDocuments4Compare(wdApp, options, out origWDoc, out RevdWDoc, out openOrig, out openRev);

                if (origWDoc == null || RevdWDoc == null)
                {
                    return null;
                }

                int action = MergeDocumentConstants.MergeActionToDo_Compare;
                bool cancel = false;
                // The handler receives the original document and the revised file's path. Setting
                // cancel stops before any comparison runs.
                cmdExtensibility?.Fire_MergeDocuments(origWDoc, options.RevisedDocument.FullName, action, ref cancel);
                if (cancel)
                {
                    return null;
                }

                cmpDoc = wdApp.CompareDocuments(origWDoc, RevdWDoc, options.destination, options.GranularityLevel,
                options.CompareFormatting, options.CompareCaseChanges, options.CompareWhiteSpace, options.CompareTables, options.CompareHeaders, options.CompareFootnotes,
                options.CompareTextboxes, options.CompareFields, options.CompareComments, options.CompareMoves, options.RevisedAuthor, options.ignoreAllComparisonWarnings);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCCOMPARE, options.RevisedDocument.FullName), ex);
                }
            }

            object missing = Type.Missing;
            object oSaveChanges = false;

            if (openOrig)
            {
                if (cmpDoc == null || string.Compare(cmpDoc.FullName, origWDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    origWDoc.Close(ref oSaveChanges,ref missing, ref missing);
                }
            }

            if (openRev)
            {
                if (cmpDoc == null || string.Compare(cmpDoc.FullName, RevdWDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    RevdWDoc.Close(ref oSaveChanges, ref missing, ref missing);
                }
            }

            wdApp.ScreenUpdating = true;

            Log.TraceExit();
            return cmpDoc;
        }

        /// <summary>
        /// Merges or compares the file on disk into the active document. The operation picks both
        /// the action reported through the merge event and the Word call: merge into the selected
        /// target, into the current document, or into a new document, or compare into a new
        /// document. Afterwards the active window's source-document panes are hidden. Returns true
        /// when this completes; a missing file shows a message and returns false.
        /// </summary>
        internal static bool CompareMergeDocument(Microsoft.Office.Interop.Word.Application wdApp, IWAddinCommandRaiseEventExtension raiseEventExtension, IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
        {
            Log.TraceEnter();
            if (wdApp == null)
            {
                throw new ArgumentNullException();
            }

            object oMissing = Type.Missing;

            if (FileUtil.FileExists(wsFile.FullName) == FileUtil.FileExistResult.fileNotExisted)
            {
                iwMessageBox.Show(string.Format(LocalizableResources.IDB_FILE_NOT_EXIST, wsFile.FullName), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Log.TraceExit();
                return false;
            }

            _Document oCurDoc = null;
            bool isMergeDone = false;
            try
            {
                oCurDoc = GetActiveDocument(wdApp);
                if (oCurDoc == null)
                {
                    return false;
                }

                object oMergeTarget = WdMergeTarget.wdMergeTargetSelected;
                object oMergeTgtCurrent = WdMergeTarget.wdMergeTargetCurrent;
                object oMergeTgtNew = WdMergeTarget.wdMergeTargetNew;
                object oDetectFormatChanges = true;
                object oUseFormattingFrom = WdUseFormattingFrom.wdFormattingFromPrompt;
                object oAddToRecentFiles = false;
                bool cancel = false;
                int wdMergeType = 0;
                if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWDuplicateTrackChanges)
                {
                    wdMergeType = MergeDocumentConstants.MergeActionToDo_RevisionsIn;
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWMergeFromParentInCurrentView)
                {
                    wdMergeType = MergeDocumentConstants.MergeActionToDo_RevisionsCurrent;
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWMergeFromParentDocInCopyView)
                {
                    wdMergeType = MergeDocumentConstants.MergeActionToDo_RevisionsNew;
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWAttempCompareDoc1New)
                {
                    wdMergeType = MergeDocumentConstants.MergeActionToDo_Compare;
                }
                raiseEventExtension?.Fire_MergeDocuments(oCurDoc, wsFile.FullName, wdMergeType, ref cancel);
                if (cancel)
                {
                    return false;
                }

                if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWDuplicateTrackChanges)
                {
                    oCurDoc.Merge(wsFile.FullName, ref oMergeTarget, ref oDetectFormatChanges, ref oUseFormattingFrom, ref oAddToRecentFiles);
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWMergeFromParentInCurrentView)
                {
                    oCurDoc.Merge(wsFile.FullName, ref oMergeTgtCurrent, ref oDetectFormatChanges, ref oUseFormattingFrom, ref oAddToRecentFiles);
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWMergeFromParentDocInCopyView)
                {
                    oCurDoc.Merge(wsFile.FullName, ref oMergeTgtNew, ref oDetectFormatChanges, ref oUseFormattingFrom, ref oAddToRecentFiles);
                }
                else if (enumAttemptFileOperation == IWEnumAttemptFileOperation.IWAttempCompareDoc1New)
                {
                    // Document.Compare takes Name, AuthorName, CompareTarget, DetectFormatChanges,
                    // IgnoreAllComparisonWarnings and AddToRecentFiles in that order. The author
                    // is left missing, the result goes to a new document, and oAuthorName supplies
                    // false for IgnoreAllComparisonWarnings.
                    object oAuthorName = false;

                    oCurDoc.Compare(wsFile.FullName, ref oMissing, ref oMergeTgtNew, ref oDetectFormatChanges, ref oAuthorName, ref oAddToRecentFiles, ref oMissing, ref oMissing);
                }

                Window wdAppActiveWindow = oCurDoc.Application.ActiveWindow;
                wdAppActiveWindow.ShowSourceDocuments = WdShowSourceDocuments.wdShowSourceDocumentsNone;
                isMergeDone = true;

                ComUtil.ComRelease(oCurDoc);
                ComUtil.ComRelease(wdAppActiveWindow);
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCCOMPARE, wsFile.FullName), ex);
                }
            }
            wdApp.ScreenUpdating = true;
            Log.TraceExit();
            return isMergeDone;
        }

        /// <summary>
        /// Follows the same flow as CompareDocument but raises the merge action and calls
        /// Application.MergeDocuments, passing both author names and FormatForm. Documents opened
        /// for this call are closed without saving unless the result carries their full name. A
        /// cancelled event returns a boxed false.
        /// </summary>
        internal static object CombineDocument(Microsoft.Office.Interop.Word.Application wdApp, IWAddinCommandRaiseEventExtension raiseEventExtension, IWAddinCompareOptions options)
        {
            Log.TraceEnter();

            bool openOrig = false;
            bool openRev = false;
            Document origWDoc = null;
            Document RevdWDoc = null;
            Document cmpDoc = null;
            try
            {
                GetDocuments4Compare(wdApp, options, out origWDoc, out RevdWDoc, out openOrig, out openRev);
                if (origWDoc == null || RevdWDoc == null)
                {
                    return null;
                }

                int action = MergeDocumentConstants.MergeActionToDo_Merge;
                bool cancel = false;
                raiseEventExtension?.Fire_MergeDocuments(origWDoc, options.RevisedDocument.FullName, action, ref cancel);
                if (cancel)
                {
                    return false;
                }


                if (origWDoc != null && RevdWDoc != null)
                {
                    cmpDoc = wdApp.MergeDocuments(origWDoc, RevdWDoc, options.destination, options.GranularityLevel,
                    options.CompareFormatting, options.CompareCaseChanges, options.CompareWhiteSpace,
                    options.CompareTables, options.CompareHeaders,
                    options.CompareFootnotes, options.CompareTextboxes,
                    options.CompareFields, options.CompareComments, options.CompareMoves, options.OriginalAuthor,
                    options.RevisedAuthor, options.FormatForm);
    }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.MEMORY, ex);
                using (new EnableThemingInScope(true))
                {
                    iwErrorBox.Show(string.Format(LocalizableResources.ERROR_DOCCOMPARE, options.RevisedDocument.FullName), ex);
                }
            }

            object missing = Type.Missing;
            object oSaveChanges = false;

            if (openOrig)
            {
                if (cmpDoc == null || string.Compare(cmpDoc.FullName, origWDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    origWDoc.Close(ref oSaveChanges);
                }
            }

            if (openRev)
            {
                if (cmpDoc == null || string.Compare(cmpDoc.FullName, RevdWDoc.FullName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    RevdWDoc.Close(ref oSaveChanges);
                }

            }

            wdApp.ScreenUpdating = true;

            Log.TraceExit();
            return cmpDoc;
        }

        /// <summary>
        /// Sets the caption of the window showing the named document. The document comes from
        /// objDocument, a lookup by name, or the active document. If an active protected view
        /// window shows it, that window's caption is set only when the full name matches fileName
        /// case-insensitively, and true is returned. Otherwise, with documents open and Word
        /// visible, the active window's caption is set when it is visible and the full name equals
        /// fileName exactly. The Saved flag is restored if the caption change altered it.
        /// </summary>
        internal static bool UpdateWindowCaption(Microsoft.Office.Interop.Word.Application wdApp, object objDocument, string fileName, string caption)
        {
            Document oWDoc = objDocument as Document;
            if (oWDoc == null)
            {
                oWDoc = GetDocumentObjectByName(wdApp, fileName);
            }
            bool createdOWDoc = false;
            if (oWDoc == null)
            {
                oWDoc = GetActiveDocument(wdApp);
                createdOWDoc = true;
            }
            if (oWDoc == null)
            {
                return false;
            }

            bool isSaved = oWDoc.Saved;
            bool isValidDoc = false;
            if (string.Compare(oWDoc.FullName, fileName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                isValidDoc = true;
            }

            try
            {
                foreach (ProtectedViewWindow protectedViewWindow in wdApp.ProtectedViewWindows)
                {
                    if (protectedViewWindow.Active && protectedViewWindow.Document == oWDoc)
                    {
                        if (isValidDoc)
                        {
                            protectedViewWindow.Caption = caption;
                            if (oWDoc.Saved != isSaved)
                            {
                                oWDoc.Saved = isSaved;
                            }
                        }
                        return true;
                    }

                    ComUtil.ComRelease(protectedViewWindow);
                }

                if (GetDocumentCount(wdApp,true,false, string.Empty) > 0 && wdApp.Visible)
                {
                    Window activeWindow = oWDoc.ActiveWindow;

                    if (activeWindow != null && activeWindow.Visible && oWDoc.FullName == fileName)
                    {
                        activeWindow.Caption = caption;
                        if (oWDoc.Saved != isSaved)
                        {
                            oWDoc.Saved = isSaved;
                        }
                        ComUtil.ComRelease(activeWindow);
                    }
                    return true;
                }


                return false;
            }
            finally
            {
                if (createdOWDoc)
                {
                    ComUtil.ComRelease(oWDoc);
                }
            }
        }

        /// <summary>
        /// Deletes the first recent-files entry matching fileName. A local path must equal Path
        /// plus Name, ignoring case. A URL is first rewritten by collapsing "//" to "/" and then
        /// turning every '/' into '\', and is matched as a suffix; for example, "a//b/c.docx"
        /// becomes "a\b\c.docx". Returns true unless an error is logged, including when nothing
        /// matched or the name is empty.
        /// </summary>
        internal static bool RemoveFromFileMRU(Microsoft.Office.Interop.Word.Application wdApp, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }

            Log.TraceEnter();
            bool res = true;
            try
            {
                bool isURL = UrlUtil.IsValidURL(fileName);
                if (isURL)
                {
                    fileName = fileName.Replace("//", "/").Replace('/', '\\');
}

                RecentFiles recentFiles = wdApp.RecentFiles;
                // RecentFiles is one-based. The loop stops after the first deletion, so it never
                // continues over a list that has just shrunk.
                for (int i = 1; i <= recentFiles.Count; i++)
                {

                    RecentFile tempFile = recentFiles[i];
                    if (isURL)
                    {
                        if (!Path.Combine(tempFile.Path, tempFile.Name).EndsWith(fileName, StringComparison.OrdinalIgnoreCase))
                        {
                            ComUtil.ComRelease(tempFile);
                            continue;
                        }

                        tempFile.Delete();
                        ComUtil.ComRelease(tempFile);
                        break;
                    }

                    if (string.Compare(Path.Combine(tempFile.Path, tempFile.Name), fileName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        tempFile.Delete();
                        ComUtil.ComRelease(tempFile);
                        break;
                    }

                    ComUtil.ComRelease(tempFile);
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(ExceptionType.INTERNAL, ex, "RemoveFromFileMRU");
                res = false;
            }

            Log.TraceExit(string.Format("return: {0}", res));
            return res;
        }

        internal static string GetWMailFileProperties(Microsoft.Office.Interop.Word.Application wdApp, object oDocument, string matchingEmail)
        {
            // Reads the mail properties kept in the document's custom XML parts through the base
            // patcher; non-Documents give an empty string.
            Document doc = oDocument as Document;
            if (doc == null)
            {
                return string.Empty;
            }

            return BaseOfficeAppPatcher.GetWMailFileProperties(doc.CustomXMLParts, matchingEmail);
        }

        internal static string RemoveWMailFileProperties(Microsoft.Office.Interop.Word.Application wdApp, object oDocument, string matchingEmail)
        {
            // Removes the matching mail properties from the custom XML parts through the base
            // patcher; non-Documents give an empty string.
            Document doc = oDocument as Document;
            if (doc == null)
            {
                return string.Empty;
            }

            return BaseOfficeAppPatcher.RemoveWMailFileProperties(doc.CustomXMLParts, matchingEmail);
        }

        /// <summary>
        /// split the passed extension into his format AA;BB...
        /// </summary>
        private static string GetConstructedExtension(string sExt)
        {
            // A value with no space, or with a space in its first position, comes back as one "*."
            // pattern, so "docx" gives "*.docx". Null returns null.
            Log.TraceEnter();
            string constructedExt = "*.";
            if (sExt == null)
            {
                return null;
            }

            if (sExt.IndexOf(" ", 0) <= 0)
            {
                // no spliting , return the original - adding the extension format
                return (constructedExt + sExt);
            }

            string tmpExt = "";
            while (!string.IsNullOrEmpty(sExt))
            {
                int nPos = sExt.IndexOf(" ", 0);
                if (nPos < 0)
                {
                    if (string.IsNullOrEmpty(sExt))
                    {
                        break;
                    }

                    if (!string.IsNullOrEmpty(tmpExt))
                    {
                        tmpExt += ";";
                    }

                    tmpExt = tmpExt + constructedExt + sExt;
                    break;
                }

                string one = sExt.Substring(0, nPos + 1);
                if (!string.IsNullOrEmpty(one))
                {
                    if (!string.IsNullOrEmpty(tmpExt))
                    {
                        tmpExt += ";";
                    }

                    tmpExt += constructedExt;

                    tmpExt += one;
                }
                sExt = sExt.Substring(sExt.Length - nPos - 1);
            }

            Log.TraceExit();
            return tmpExt;
        }

        /// <summary>
        /// Exports the document to the fixed format in ExportParams through ExportAsFixedFormat
        /// with OpenAfterExport false. Only Print and OnScreen map to an optimization, and any
        /// other value keeps OnScreen. An empty output name returns without exporting. An "xps" or
        /// "pdf" extension, in any case, overrides the requested format and writes the change back
        /// into ExportParams; "out.XPS" with PDF requested exports XPS. Null arguments throw
        /// ArgumentNullException.
        /// </summary>
        internal static void ConvertWORDDocument(Document wordDocument, IExportAsFixedFormatWordParams ExportParams)
        {
            if (wordDocument == null)
            {
                throw new ArgumentNullException("wordDocument");
            }

            if (ExportParams == null)
            {
                throw new ArgumentNullException("ExportParams");
            }
            WdExportOptimizeFor optimizeFor = WdExportOptimizeFor.wdExportOptimizeForOnScreen;
            switch (ExportParams.ExportOptimizeFor)
                {
                case OptimizeFor.Print: optimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint; break;
                case OptimizeFor.OnScreen: optimizeFor = WdExportOptimizeFor.wdExportOptimizeForOnScreen; break;
                }
            string outputFile = ExportParams.OutputFileName?.ToString();
            if (string.IsNullOrEmpty(outputFile))
                                        {
                return;
                                        }
            string sSaveAsFileExtension = Path.GetExtension(outputFile);
            if (!string.IsNullOrEmpty(sSaveAsFileExtension))
            {
                sSaveAsFileExtension = sSaveAsFileExtension.TrimStart(new char[] { '.' });
            }

            bool matchExtensionXPS = string.Compare(sSaveAsFileExtension, WORD2007EXTENSION_XPS, StringComparison.OrdinalIgnoreCase) == 0;
            bool matchExtensionPDF = string.Compare(sSaveAsFileExtension, WORD2007EXTENSION_PDF, StringComparison.OrdinalIgnoreCase) == 0;

            if (matchExtensionXPS && ExportParams.ExportFormat != WdExportFormat.wdExportFormatXPS)
            {
                ExportParams.ExportFormat = WdExportFormat.wdExportFormatXPS;
            }
            else if (matchExtensionPDF && ExportParams.ExportFormat != WdExportFormat.wdExportFormatPDF)
            {
                ExportParams.ExportFormat = WdExportFormat.wdExportFormatPDF;
            }

            object FixedFormatExtClassPtr = ExportParams.FixedFormatExtClassPtr;

            wordDocument.ExportAsFixedFormat(outputFile, ExportParams.ExportFormat, false, optimizeFor, ExportParams.Range, ExportParams.From, ExportParams.To,
                ExportParams.Item, ExportParams.IncludeDocProps, ExportParams.KeepIRM, ExportParams.CreateBookmarks, ExportParams.DocStructureTags,
                ExportParams.BitmapMissingFonts, ExportParams.UseISO19005_1, ref FixedFormatExtClassPtr);
        }
        /// <summary>
        /// Upgrade Word Compatibility Mode
        /// 1) Convert current document and save it.
        /// 2) Try to remove original file from MRU list.
        /// 3) Delete the original file, no need to prompt, user will get prompted when he wants to save the file.
        /// </summary>
        internal static bool UpgradeDocument(Microsoft.Office.Interop.Word.Application wdApp, ref Com.daldaTia.IWAddinInterfaces.IWAddinFile addinFile, bool uiVisible = true)
        {
            // Runs only for a document that is in one of the older compatibility modes, exists on
            // disk, and has a save format other than the plain, web and fixed formats listed
            // below. Convert and Save produce the upgraded document. If the full name is
            // unchanged, the method returns false after converting in place. Otherwise the stored
            // document record and the file's profile are pointed at the new path, then addinFile
            // is updated, before the old file leaves the recent list and is deleted.
            if (IsCompatibilityMode(wdApp, addinFile) == false)
            {
                return false;
            }

            Document document = addinFile.Object as Document;
            if (document == null)
            {
                return false;
            }

            if (FileUtil.FileExists(document.FullName) == FileUtil.FileExistResult.fileNotExisted)
            {
                return false;
            }

            switch ((WdSaveFormat)document.SaveFormat)
            {
                case WdSaveFormat.wdFormatEncodedText://standard types has no comptiblilty mode value
                case WdSaveFormat.wdFormatRTF:
                case WdSaveFormat.wdFormatText:
                case WdSaveFormat.wdFormatDOSText:
                case WdSaveFormat.wdFormatDOSTextLineBreaks:
                case WdSaveFormat.wdFormatWebArchive:
                case WdSaveFormat.wdFormatFilteredHTML:
                case WdSaveFormat.wdFormatPDF:
                case WdSaveFormat.wdFormatXPS:
                    return false;
            }

            string originalPath = document.FullName;

            document.Convert();
            document.Save();

            //If the path of converted document is same as original path, exit the function.
            if (string.Compare(document.FullName, originalPath, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return false;
            }

            //Find the IWDocument object
            IWDocument iWDocument = addinFile.WDocument;

            // The document record and profile are updated only when addinFile carries one;
            // addinFile's full name, extension and name are always updated.
            if (iWDocument != null)
            {
                iWDocument.FilePath = document.FullName;
                iWDocument.New_CheckoutPath = document.FullName;
                WDocProfileManager.WriteDocumentProfile(iWDocument, document.FullName);
            }


            addinFile.FullName = document.FullName;
            addinFile.Extension = Path.GetExtension(document.FullName);
            addinFile.Name = Path.GetFileName(document.FullName);
            // The old path is removed from Word's recent files before deletion. A failure there is
            // logged inside RemoveFromFileMRU and does not stop the delete.
            RemoveFromFileMRU(wdApp, originalPath);

            if (FileUtil.FileExists(originalPath) == FileUtil.FileExistResult.fileExisted)
            {
                FileUtil.DeleteFile(originalPath);
            }

            return true;
        }

    }
}
