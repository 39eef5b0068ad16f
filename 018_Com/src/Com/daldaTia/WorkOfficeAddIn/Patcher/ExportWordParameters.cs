/*
 * Holds the Word-specific settings for exporting a document to PDF or XPS. The constructor sets
 * defaults, Load reads stored values from a registry subkey below the base class's key, and
 * Persist writes them back. The shared settings live in PersistParams and are exposed through the
 * interface by forwarding members. Each Word setting is stored under a named value, either as a
 * name string or as a boolean, and Load maps only the names it recognizes back to enum values, so
 * unknown or missing entries keep whatever the field already held. Load and Persist both call the
 * base implementation first.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.Word;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwAddinExtension;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /* @class   ExportWordParameters
     * @brief   This class stores the settings users have set for exporting Word
     *          documents to a fixed format.
    */

    [ComVisible(false)]
    public class ExportWordParameters : PersistParams, IExportAsFixedFormatWordParams
    {
        WdExportFormat m_ExportFormat;
        WdExportOptimizeFor m_OptimizeFor;
        WdExportRange m_Range;
        /// <summary>
        /// Page bounds for a page-range export; neither these nor m_Range are read from or written
        /// to the registry here.
        /// </summary>
        int m_From;
        int m_To;
        WdExportItem m_Item;
        bool m_IncludeDocProps;
        WdExportCreateBookmarks m_CreateBookmarks;
        bool m_DocStructureTags;
        /// <summary>
        /// Starts as Type.Missing, the COM marker for an omitted optional argument, until a caller
        /// attaches an extension object.
        /// </summary>
        object m_FixedFormatExtClassPtr;

        /// <summary>
        /// Kept apart from m_OptimizeFor: neither property sets the other, and this class does not
        /// persist this one.
        /// </summary>
        global::daldaTia.IWInterfaces.OptimizeFor _enOptimizeFor;
        public global::daldaTia.IWInterfaces.OptimizeFor ExportOptimizeFor
        {
            set
            {
                _enOptimizeFor = value;
            }
            get
            {
                return _enOptimizeFor;
            }
        }

        /// <summary>
        /// Subkey and value names shared by Load and Persist; renaming one means values saved under
        /// the old name are no longer read.
        /// </summary>
        string WordSubkey = "WordParams";
        string strOptimizeFor = "OptimizeFor";
        string strExportItem = "ExportItem";
        string strIncludeDocumentProperties = "IncludeDocumentProperties";
        string strCreateBookmarks = "CreateBookmarks";
        string strDocumentStructureTags = "DocumentStructureTags";

        /// <summary>
        /// These defaults apply until Load replaces them: PDF, optimized for print, whole document,
        /// content only, properties and structure tags on, no bookmarks.
        /// </summary>
        public ExportWordParameters()
        {
            m_ExportFormat = WdExportFormat.wdExportFormatPDF;
            m_OptimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint;
            m_Range = WdExportRange.wdExportAllDocument;
            m_From = 0;
            m_To = 0;
            m_Item = WdExportItem.wdExportDocumentContent;
            m_IncludeDocProps = true;
            m_CreateBookmarks = WdExportCreateBookmarks.wdExportCreateNoBookmarks;
            m_DocStructureTags = true;
            m_FixedFormatExtClassPtr = System.Type.Missing;
        }

        #region IExportAsFixedFormatParams overrides
        #region redeclare unused overrides

        /// <summary>
        /// The explicit interface members forward to the inherited PersistParams members, so the
        /// interface and the base read and write the same state.
        /// </summary>
        object IExportAsFixedFormatParams.OutputFileName
        {
            get
            {
                return base.OutputFileName;
            }
            set
            {
                base.OutputFileName = value;
            }
        }

        bool IExportAsFixedFormatParams.OpenAfterExport
        {
            get
            {
                return base.OpenAfterExport;
            }
            set
            {
                base.OpenAfterExport = value;
            }
        }

        bool IExportAsFixedFormatParams.KeepIRM
        {
            get
            {
                return base.KeepIRM;
            }
            set
            {
                base.KeepIRM = value;
            }
        }

        bool IExportAsFixedFormatParams.BitmapMissingFonts
        {
            get
            {
                return base.BitmapMissingFonts;
            }
            set
            {
                base.BitmapMissingFonts = value;
            }
        }

        bool IExportAsFixedFormatParams.UseISO19005_1
        {
            get
            {
                return base.UseISO19005_1;
            }
            set
            {
                base.UseISO19005_1 = value;
            }
        }

        global::daldaTia.IWInterfaces.IWEnumSaveDisposition IExportAsFixedFormatParams.SaveDisposition
        {
            get
            {
                return base.SaveDisposition;
            }
            set
            {
                base.SaveDisposition = value;
            }
        }

        bool IExportAsFixedFormatParams.RelateToFixedFormatDocument
        {
            get
            {
                return base.RelateToFixedFormatDocument;
            }
            set
            {
                base.RelateToFixedFormatDocument = value;
            }
        }
        #endregion
        #endregion

        #region PersistParams Overrides
        /// <summary>
        /// Load the serialized parameters from the registry
        /// </summary>
        /// <returns>True sucessful//False Failure</returns>
        internal override bool Load()
        {
            bool bReturn = true;
            bool bValue;
            try
            {
                // The base result is what this method returns; failures while reading the Word
                // subkey do not change it.
                bReturn = base.Load();

                // m_reg is the base class's registry key; when it is null, only the base settings
                // and the constructor defaults apply.
                if (m_reg != null)
                {
                    // Opened read-only; a missing subkey means nothing has been saved for Word
                    // yet, so the defaults stay.
                    Microsoft.Win32.RegistryKey regKey = m_reg.OpenSubKey(WordSubkey);
                    if (regKey != null)
                    {
                        string typeGuy;
                        // A missing value comes back as null, which matches no case, so the field
                        // keeps its current value.
                        typeGuy = (string)regKey.GetValue(strOptimizeFor);
                        switch (typeGuy)
                        {
                            case "OptimizeForOnScreen":
                                m_OptimizeFor = WdExportOptimizeFor.wdExportOptimizeForOnScreen;
                                break;
                            case "OptimizeForPrint":
                                m_OptimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint;
                                break;
                        }
                        typeGuy = (string)regKey.GetValue(strExportItem);
                        switch (typeGuy)
                        {
                            case "DocumentContent":
                                m_Item = WdExportItem.wdExportDocumentContent;
                                break;
                            case "DocumentWithMarkup":
                                m_Item = WdExportItem.wdExportDocumentWithMarkup;
                                break;
                        }
                        bValue = false;
                        // Persist stores booleans with SetValue, which writes them as the text
                        // "True" or "False"; TryParse reads that back and leaves the field
                        // untouched when the value is absent or unparsable.
                        if (Boolean.TryParse((string)regKey.GetValue(strIncludeDocumentProperties), out bValue) == true)
                        {
                            m_IncludeDocProps = bValue;
                        }
                        // "NoBookmarks" is mapped explicitly, so a stored choice of no bookmarks
                        // overrides any earlier value.
                        typeGuy = (string)regKey.GetValue(strCreateBookmarks);
                        switch (typeGuy)
                        {
                            case "Headings":
                                m_CreateBookmarks = WdExportCreateBookmarks.wdExportCreateHeadingBookmarks;
                                break;
                            case "WordBookmarks":
                                m_CreateBookmarks = WdExportCreateBookmarks.wdExportCreateWordBookmarks;
                                break;
                            case "NoBookmarks":
                                m_CreateBookmarks = WdExportCreateBookmarks.wdExportCreateNoBookmarks;
                                break;
                        }
                        bValue = true;
                        if (Boolean.TryParse((string)regKey.GetValue(strDocumentStructureTags), out bValue) == true)
                        {
                            m_DocStructureTags = bValue;
                        }
                        regKey.Close();
                    }
                }
            }
            catch
            {
                // Any exception, such as a value stored with a non-string type failing the cast,
                // is swallowed. Fields read before it keep their new values and the rest keep
                // their old ones.
                ;
            }
            return bReturn;
        }
        internal override bool Persist()
        {
            bool bReturn = true;
            try
            {
                // Unlike Load, this method reports a failure: an exception from the base or from
                // the registry makes the result false.
                bReturn = base.Persist();

                if (m_reg != null)
                {
                    // Opened writable because SetValue needs write access; the subkey is created
                    // when absent, for example on the first save.
                    Microsoft.Win32.RegistryKey regKey = m_reg.OpenSubKey(WordSubkey, true);
                    if (regKey == null)
                    {
                        regKey = m_reg.CreateSubKey(WordSubkey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    if (regKey != null)
                    {
                        // Only the listed enum values are written; any other value leaves the
                        // stored entry as it was, or absent on a first save.
                        switch (m_OptimizeFor)
                        {
                            case WdExportOptimizeFor.wdExportOptimizeForPrint:
                                regKey.SetValue(strOptimizeFor, "OptimizeForPrint");
                                break;
                            case WdExportOptimizeFor.wdExportOptimizeForOnScreen:
                                regKey.SetValue(strOptimizeFor, "OptimizeForOnScreen");
                                break;
                        }
                        switch (m_Item)
                        {
                            case WdExportItem.wdExportDocumentContent:
                                regKey.SetValue(strExportItem, "DocumentContent");
                                break;
                            case WdExportItem.wdExportDocumentWithMarkup:
                                regKey.SetValue(strExportItem, "DocumentWithMarkup");
                                break;
                        }
                        // The bool is written as its text form, which Load parses back with
                        // Boolean.TryParse.
                        regKey.SetValue(strIncludeDocumentProperties, m_IncludeDocProps);
                        switch (m_CreateBookmarks)
                        {
                            case WdExportCreateBookmarks.wdExportCreateNoBookmarks:
                                regKey.SetValue(strCreateBookmarks, "NoBookmarks");
                                break;
                            case WdExportCreateBookmarks.wdExportCreateHeadingBookmarks:
                                regKey.SetValue(strCreateBookmarks, "Headings");
                                break;
                            case WdExportCreateBookmarks.wdExportCreateWordBookmarks:
                                regKey.SetValue(strCreateBookmarks, "WordBookmarks");
                                break;
                        }
                        regKey.SetValue(strDocumentStructureTags, m_DocStructureTags);
                        regKey.Close();
                    }
                }
            }
            catch
            {
                // The key stays open on this path; the exception itself is not passed on.
                bReturn = false;
            }
            return bReturn;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Configuration of the fixed format (PDF or XPS).
        /// </summary>
        public WdExportFormat ExportFormat
        {
            // Neither Load nor Persist touches this field, so each new instance starts at PDF
            // until a caller sets it.
            get
            {
                return m_ExportFormat;
            }
            set
            {
                m_ExportFormat = value;
            }
        }
        /// <summary>
        /// Determines whether the export is optimized for print or for on-screen viewing.
        /// </summary>
        public WdExportOptimizeFor OptimizeFor
        {
            get
            {
                return m_OptimizeFor;
            }
            set
            {
                m_OptimizeFor = value;
            }
        }

        /// <summary>
        /// Determines the extent of the fixed format file.
        /// </summary>
        public WdExportRange Range
        {
            get
            {
                // Not persisted here; each instance starts at the whole document.
                return m_Range;
            }
            set
            {
                m_Range = value;
            }
        }
        /// <summary>
        /// Determines the page to start export with, if the Range is wdExportFromTo
        /// </summary>
        public int From
        {
            get
            {
                // No check against To is made here; From = 5 with To = 2 is kept as given.
                return m_From;
            }
            set
            {
                m_From = value;
            }
        }
        /// <summary>
        /// Determines the last page to export, if the Range is wdExportFromTo
        /// </summary>
        public int To
        {
            get
            {
                return m_To;
            }
            set
            {
                m_To = value;
            }
        }
        /// <summary>
        /// Determines whether to export the document contents only, or to include 
        /// the document markup too.
        /// </summary>
        public WdExportItem Item
        {
            get
            {
                return m_Item;
            }
            set
            {
                m_Item = value;
            }
        }
        /// <summary>
        /// Determines whether to include the document properties while exporting the document or not
        /// </summary>
        public bool IncludeDocProps
        {
            get
            {
                return m_IncludeDocProps;
            }
            set
            {
                m_IncludeDocProps = value;
            }
        }
        /// <summary>
        /// Controlls whether to include Word bookmarks, Headings and other bookmarks, or no bookmarks
        /// </summary>
        public WdExportCreateBookmarks CreateBookmarks
        {
            get
            {
                return m_CreateBookmarks;
            }
            set
            {
                m_CreateBookmarks = value;
            }
        }

        /// <summary>
        /// Specifies whether add document structure tags in the exported PDF or not (exported from Word)
        /// </summary>
        public bool DocStructureTags
        {
            get
            {
                return m_DocStructureTags;
            }
            set
            {
                m_DocStructureTags = value;
            }
        }
        #endregion
        #region IExportAsFixedFormatParams
        /// <summary>
        /// This is the COM IDispatch pointer of the ExportAsFixedFormat class. 
        /// Used internally by users of this assembly who wish to attach an extension class.
        /// </summary>
        public object FixedFormatExtClassPtr
        {
            // Not persisted; it holds Type.Missing until a caller sets it.
            get
            {
                return m_FixedFormatExtClassPtr;
            }
            set
            {
                m_FixedFormatExtClassPtr = value;
            }
        }
        #endregion
    }
}
