using System;
using Microsoft.Office.Interop.Word;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    internal partial class WordO15Patcher
    {
        /// <summary>The active document, or null when none is open (Word throws then).</summary>
        internal static Document GetActiveDocument(Application wdApp)
        {
            try
            {
                return wdApp != null && wdApp.Documents.Count > 0 ? wdApp.ActiveDocument : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Opens a file for the add-in's own work (compare, merge), not for the user.</summary>
        internal static Document InternalOpenDocument(Application wdApp, string fileName, bool readOnly, bool addToRecentFiles, bool visible, bool confirmConversions)
        {
            object oFileName = fileName, oConfirm = confirmConversions, oReadOnly = readOnly,
                oAddToRecent = addToRecentFiles, oVisible = visible, m = Type.Missing;
            return wdApp.Documents.Open(ref oFileName, ref oConfirm, ref oReadOnly, ref oAddToRecent, ref m, ref m, ref m,
                ref m, ref m, ref m, ref m, ref oVisible, ref m, ref m, ref m, ref m);
        }

        /// <summary>The open format matching a document's save format; Word detects the others.</summary>
        internal static int GetOpenDocumentType(Application wdApp, int saveFormat)
        {
            switch ((WdSaveFormat)saveFormat)
            {
                case WdSaveFormat.wdFormatRTF: return 3;    // wdOpenFormatRTF
                case WdSaveFormat.wdFormatText:
                case WdSaveFormat.wdFormatDOSText:
                case WdSaveFormat.wdFormatDOSTextLineBreaks: return 4;    // wdOpenFormatText
                case WdSaveFormat.wdFormatEncodedText: return 5;    // wdOpenFormatEncodedText
                default: return 0;    // wdOpenFormatAuto
            }
        }
    }
}
