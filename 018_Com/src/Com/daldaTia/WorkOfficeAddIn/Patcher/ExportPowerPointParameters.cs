/*
 * Holds the settings for exporting a PowerPoint presentation to a fixed-format file and keeps a
 * small part of them in the registry. The constructor sets defaults, Load overlays values found
 * under a PowerPointParams subkey of the base class's m_reg key, and Persist writes them back.
 * Only the intent, the document-properties flag and the structure-tags flag are stored. Framing,
 * handout order, output type, hidden slides, range, slide show name, markup and exporter last only
 * as long as the object. Shared export settings are forwarded to the base class.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    using Com.daldaTia.iwAddinObjects;
    using Com.daldaTia.iwAddinExtension;
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.PowerPoint;
    using Microsoft.Office.Core;
    using Microsoft.Win32;
    using global::daldaTia.IWInterfaces;

    [ComVisible(false)]
    public class ExportPowerPointParameters : PersistParams, IExportAsFixedFormatPowerPointParams, IExportAsFixedFormatParams
    {
        /// <summary>
        /// Subkey and value names. The Intent value holds text such as "OptimizeForPrint", not the
        /// enum's number.
        /// </summary>
        private string PowerPointSubkey = "PowerPointParams";
        private string strIntent = "Intent";
        private string strIncludeDocumentProperties = "IncludeDocumentProperties";
        private string strDocumentStructureTags = "DocumentStructureTags";

        private PpFixedFormatType m_ExportFormat;
        private PpFixedFormatIntent m_Intent;
        private MsoTriState m_FrameSlides;
        private PpPrintHandoutOrder m_HandoutOrder;
        private PpPrintOutputType m_OutputType;
        private MsoTriState m_PrintHiddenSlides;
        /// <summary>
        /// Has no constructor default, so it stays null until a caller sets it, while the range
        /// type starts as print-all.
        /// </summary>
        private PrintRange m_Range;
        private PpPrintRangeType m_RangeType;
        private string m_SlideShowName;
        private bool m_IncludeDocProps;
        private bool m_DocStructureTags;
        /// <summary>
        /// Left at its zero value and never saved.
        /// </summary>
        private OptimizeFor _enOptimizeFor;

        /* Constructor */

        public ExportPowerPointParameters()
        {
            m_ExportFormat = PpFixedFormatType.ppFixedFormatTypePDF;
            m_Intent = PpFixedFormatIntent.ppFixedFormatIntentPrint;
            m_FrameSlides = MsoTriState.msoFalse;
            m_HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst;
            m_OutputType = PpPrintOutputType.ppPrintOutputSlides;
            m_PrintHiddenSlides = MsoTriState.msoFalse;
            m_RangeType = PpPrintRangeType.ppPrintAll;
            m_SlideShowName = string.Empty;
            // Unlike the Excel class, document properties start off; structure tags start on.
            m_IncludeDocProps = false;
            m_DocStructureTags = true;
        }

        /* Public Methods */

        internal override bool Load()
        {
            // Starts true, so an exception inside base.Load still reports success. All exceptions
            // here are swallowed.
            bool returnResult = true;
            try
            {
                // The base settings load first, and their result is the one returned.
                returnResult = base.Load();
                if (m_reg != null)
                {
                    // Fetch the values from the keys.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(PowerPointSubkey);
                    // No subkey means nothing has been saved yet, so the defaults stay.
                    if (outerSubkey != null)
                    {
                        string strVal;
                        // Intent
                        strVal = (string)outerSubkey.GetValue(strIntent);
                        // The case strings match what Persist writes. Null or any other text keeps
                        // the current intent.
                        switch (strVal)
                        {
                            case "OptimizeForOnScreen": m_Intent = PpFixedFormatIntent.ppFixedFormatIntentScreen; break;
                            case "OptimizeForPrint": m_Intent = PpFixedFormatIntent.ppFixedFormatIntentPrint; break;
                        }

                        // bool.TryParse accepts the "True"/"False" text that Persist produces.
                        // Missing or bad text leaves the field unchanged.
                        bool result;
                        // Include Document Properties
                        if (bool.TryParse((string)outerSubkey.GetValue(strIncludeDocumentProperties), out result))
                            m_IncludeDocProps = result;
                        // Document Structure Tags
                        if (bool.TryParse((string)outerSubkey.GetValue(strDocumentStructureTags), out result))
                            m_DocStructureTags = result;

                        // Done with this subkey.
                        outerSubkey.Close();
                    }
                }
            }
            catch { }
            return returnResult;
        }

        /// <summary>
        /// Returns false on any exception. Values written before the failure are not undone.
        /// </summary>
        internal override bool Persist()
        {
            bool returnResult = true;

            try
            {
                // The base result is kept unless an exception below replaces it with false.
                returnResult = base.Persist();

                if (m_reg != null)
                {
                    // Create the outer subkey, if not there.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(PowerPointSubkey, true);
                    // The writable open gives null only when the subkey is absent, so the subkey
                    // is created only then.
                    if (outerSubkey == null)
                        outerSubkey = m_reg.CreateSubKey(PowerPointSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // With it open do the persist.
                    if (outerSubkey != null)
                    {
                        // The intent enum has just these two values, so an intent is always
                        // written.
                        switch (m_Intent)
                        {
                            case PpFixedFormatIntent.ppFixedFormatIntentScreen: outerSubkey.SetValue(strIntent, "OptimizeForOnScreen"); break;
                            case PpFixedFormatIntent.ppFixedFormatIntentPrint: outerSubkey.SetValue(strIntent, "OptimizeForPrint"); break;
                        }

                        // SetValue stores a bool as its text, "True" or "False", which Load's
                        // TryParse reads back.
                        outerSubkey.SetValue(strIncludeDocumentProperties, m_IncludeDocProps);

                        outerSubkey.SetValue(strDocumentStructureTags, m_DocStructureTags);

                        // Done with this subkey.
                        outerSubkey.Close();
                    }
                }
            }
            catch
            {
                returnResult = false;
            }
            return returnResult;
        }

        /* Public properties */

        public PpFixedFormatType ExportFormat
        {
            get { return m_ExportFormat; }
            set { m_ExportFormat = value; }
        }

        public PpFixedFormatIntent Intent
        {
            get { return m_Intent; ; }
            set { m_Intent = value; }
        }

        public MsoTriState FrameSlides
        {
            get { return m_FrameSlides; }
            set { m_FrameSlides = value; }
        }

        public PpPrintHandoutOrder HandoutOrder
        {
            get { return m_HandoutOrder; }
            set { m_HandoutOrder = value; }
        }

        public PpPrintOutputType OutputType
        {
            get { return m_OutputType; ; }
            set { m_OutputType = value; }
        }

        public MsoTriState PrintHiddenSlides
        {
            get { return m_PrintHiddenSlides; }
            set { m_PrintHiddenSlides = value; }
        }

        /// <summary>
        /// Null unless a caller sets it.
        /// </summary>
        public PrintRange Range
        {
            get { return m_Range; }
            set { m_Range = value; }
        }

        public PpPrintRangeType RangeType
        {
            get { return m_RangeType; ; }
            set { m_RangeType = value; }
        }

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string SlideShowName
        {
            get { return m_SlideShowName; }
            set { m_SlideShowName = value; }
        }

        public bool IncludeDocProperties
        {
            get { return m_IncludeDocProps; }
            set { m_IncludeDocProps = value; }
        }

        public bool DocStructureTags
        {
            get { return m_DocStructureTags; ; }
            set { m_DocStructureTags = value; }
        }

        public OptimizeFor ExportOptimizeFor
        {
            get { return _enOptimizeFor; }
            set { _enOptimizeFor = value; }
        }

        /// <summary>
        /// IncludeMarkup and ExternalExporter have no default set here, so they start false and
        /// null. Neither one is saved.
        /// </summary>
        public bool IncludeMarkup
        {
            get;
            set;
        }

        public object ExternalExporter
        {
            get;
            set;
        }

        #region IExportAsFixedFormatParams Members

        /// <summary>
        /// The explicit implementations below forward the shared export settings to the base class,
        /// so they are stored once.
        /// </summary>
        object IExportAsFixedFormatParams.OutputFileName
        {
            get { return base.OutputFileName; }
            set { base.OutputFileName = value; }
        }

        bool IExportAsFixedFormatParams.OpenAfterExport
        {
            get { return base.OpenAfterExport; }
            set { base.OpenAfterExport = value; }
        }

        bool IExportAsFixedFormatParams.KeepIRM
        {
            get { return base.KeepIRM; }
            set { base.KeepIRM = value; }
        }

        bool IExportAsFixedFormatParams.BitmapMissingFonts
        {
            get { return base.BitmapMissingFonts; ; }
            set { base.BitmapMissingFonts = value; }
        }

        bool IExportAsFixedFormatParams.UseISO19005_1
        {
            get { return base.UseISO19005_1; }
            set { base.UseISO19005_1 = value; }
        }

        IWEnumSaveDisposition IExportAsFixedFormatParams.SaveDisposition
        {
            get { return base.SaveDisposition; }
            set { base.SaveDisposition = value; }
        }

        bool IExportAsFixedFormatParams.RelateToFixedFormatDocument
        {
            get { return base.RelateToFixedFormatDocument; ; }
            set { base.RelateToFixedFormatDocument = value; }
        }

        #endregion IExportAsFixedFormatParams Members
    }
}
