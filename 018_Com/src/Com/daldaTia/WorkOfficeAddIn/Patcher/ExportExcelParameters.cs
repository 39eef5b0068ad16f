/*
 * Holds the settings for exporting an Excel workbook to a fixed-format file and keeps part of them
 * in the registry. The constructor sets defaults, Load overlays any values it finds under an
 * ExcelParams subkey of the base class's m_reg key, and Persist writes them back as text. Only
 * quality, document properties, print areas and the publish scope go through the registry. The
 * export format, page range, extension pointer and optimize setting live only in memory. Settings
 * shared by all exporters are forwarded to the base class through explicit interface members.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    using Com.daldaTia.iwAddinObjects;
    using Com.daldaTia.iwAddinExtension;
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.Excel;
    using Microsoft.Win32;
    using global::daldaTia.IWInterfaces;

    [ComVisible(false)]
    public class ExportExcelParameters : PersistParams, IExportAsFixedFormatExcelParams, IExportAsFixedFormatParams
    {
        /// <summary>
        /// Subkey and value names under m_reg. Load and Persist must use the same strings, or saved
        /// settings are not found again.
        /// </summary>
        private string ExcelSubkey = "ExcelParams";
        private string strQuality = "Quality";
        private string strIncludeDocumentProperties = "IncludeDocumentProperties";
        private string strIgnorePrintAreas = "IgnorePrintAreas";
        private string strPublishWhat = "PublishWhat";

        private XlFixedFormatType m_ExportFormat;
        private XlFixedFormatQuality m_Quality;
        /// <summary>
        /// Typed as object so the value can be handed on as it is. Persist writes it through
        /// SetValue, and Load replaces it only with a parsed bool.
        /// </summary>
        private object m_IncludeDocProps;
        private object m_IgnorePrintAreas;
        /// <summary>
        /// From, To and the extension pointer start as Type.Missing, the interop value for an
        /// omitted optional COM argument. None of them is ever saved.
        /// </summary>
        private object m_From;
        private object m_To;
        private object m_FixedFormatExtClassPtr;
        private XlPublishWhat m_publishWhat;
        /// <summary>
        /// Left at the enum's zero value by the constructor and never written by Persist.
        /// </summary>
        private OptimizeFor _enOptimizeFor;

        /* Constructor */

        public ExportExcelParameters()
        {
            m_ExportFormat = XlFixedFormatType.xlTypePDF;
            m_Quality = XlFixedFormatQuality.xlQualityStandard;
            m_IncludeDocProps = true;
            m_IgnorePrintAreas = true;
            m_From = Type.Missing;
            m_To = Type.Missing;
            m_FixedFormatExtClassPtr = Type.Missing;
            m_publishWhat = XlPublishWhat.publishActiveSheets;
        }

        /* Public Methods */

        internal override bool Load()
        {
            // Starts true, so if base.Load throws before returning, success is still reported.
            // Every exception in this method is swallowed.
            bool returnResult = true;
            try
            {
                // Base settings load first, and their result is what gets returned even when the
                // Excel values below load.
                returnResult = base.Load();
                if (m_reg != null)
                {
                    // Fetch the values from the keys.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(ExcelSubkey);
                    // A missing subkey, as before the first save, leaves every constructor default
                    // in place.
                    if (outerSubkey != null)
                    {
                        string strVal;
                        // Quality
                        strVal = (string)outerSubkey.GetValue(strQuality);
                        // A missing value gives null, and any text other than these two names
                        // matches no case, so the current quality is kept.
                        switch (strVal)
                        {
                            case "Minimum": m_Quality = XlFixedFormatQuality.xlQualityMinimum; break;
                            case "Standard": m_Quality = XlFixedFormatQuality.xlQualityStandard; break;
                        }

                        // Persist writes bools as their text, "True" or "False", which
                        // bool.TryParse accepts. Missing or unparsable text keeps the current
                        // setting.
                        bool result;
                        // Include Document Properties
                        if (bool.TryParse((string)outerSubkey.GetValue(strIncludeDocumentProperties), out result))
                            m_IncludeDocProps = result;

                        // Ignore Print Areas
                        if (bool.TryParse((string)outerSubkey.GetValue(strIgnorePrintAreas), out result))
                            m_IgnorePrintAreas = result;

                        // Publish What
                        strVal = (string)outerSubkey.GetValue(strPublishWhat);
                        // Only two scopes can come back from the registry; see Persist for how the
                        // other scopes are folded into them.
                        switch (strVal)
                        {
                            case "ActiveSheet": m_publishWhat = XlPublishWhat.publishActiveSheets; break;
                            case "Workbook": m_publishWhat = XlPublishWhat.publishWorkbook; break;
                        }

                        // Done with this subkey.
                        outerSubkey.Close();
                    }
                }
            }
            catch { }
            return returnResult; ;
        }

        /// <summary>
        /// Returns false if the base save or any step here throws. Values already written before
        /// the exception stay in the registry.
        /// </summary>
        internal override bool Persist()
        {
            bool returnResult = true;

            try
            {
                // The base result carries through unless an exception below turns it to false.
                returnResult = base.Persist();

                if (m_reg != null)
                {
                    // Create the outer subkey, if not there.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(ExcelSubkey, true);
                    // A null means the subkey does not exist yet, as on the first save, so it is
                    // created with read/write access to its tree.
                    if (outerSubkey == null)
                        outerSubkey = m_reg.CreateSubKey(ExcelSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // With it open do the persist.
                    if (outerSubkey != null)
                    {
                        // The quality enum has only these two values, so one case always writes.
                        switch (m_Quality)
                        {
                            case XlFixedFormatQuality.xlQualityStandard: outerSubkey.SetValue(strQuality, "Standard"); break;
                            case XlFixedFormatQuality.xlQualityMinimum: outerSubkey.SetValue(strQuality, "Minimum"); break;
                        }

                        // SetValue stores an object that is not an integer, string or array as its
                        // ToString text. A bool therefore becomes "True" or "False", matching what
                        // Load parses.
                        outerSubkey.SetValue(strIncludeDocumentProperties, m_IncludeDocProps);

                        outerSubkey.SetValue(strIgnorePrintAreas, m_IgnorePrintAreas);

                        switch (m_publishWhat)
                        {
                            // Selection, table and range are all saved as "ActiveSheet". For
                            // example, a PublishWhat of publishRange comes back as
                            // publishActiveSheets after Persist and then Load.
                            case XlPublishWhat.publishSelection:
                            case XlPublishWhat.publishActiveSheets:
                            case XlPublishWhat.publishTable:
                            case XlPublishWhat.publishRange:
                                outerSubkey.SetValue(strPublishWhat, "ActiveSheet"); break;
                            case XlPublishWhat.publishWorkbook: outerSubkey.SetValue(strPublishWhat, "Workbook"); break;
                        }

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

        public XlFixedFormatType ExportFormat
        {
            get { return m_ExportFormat; }
            set { m_ExportFormat = value; }
        }

        public XlFixedFormatQuality Quality
        {
            get { return m_Quality; }
            set { m_Quality = value; }
        }

        /// <summary>
        /// Typed object like the field behind it, so nothing here requires the value to be a bool.
        /// </summary>
        public object IncludeDocProperties
        {
            get { return m_IncludeDocProps; }
            set { m_IncludeDocProps = value; }
        }

        public object IgnorePrintAreas
        {
            get { return m_IgnorePrintAreas; }
            set { m_IgnorePrintAreas = value; }
        }

        public object From
        {
            get { return m_From; }
            set { m_From = value; }
        }

        public object To
        {
            get { return m_To; }
            set { m_To = value; }
        }

        public object FixedFormatExtClassPtr
        {
            get { return m_FixedFormatExtClassPtr; ; }
            set { m_FixedFormatExtClassPtr = value; }
        }

        public XlPublishWhat PublishWhat
        {
            get { return m_publishWhat; }
            set { m_publishWhat = value; }
        }

        /// <summary>
        /// Backed by this class's own field, not by the base class's ExportOptimizeFor that the
        /// Project and Visio classes forward to. Because the class lists
        /// IExportAsFixedFormatParams, this public property also serves that interface's member of
        /// the same name.
        /// </summary>
        public OptimizeFor ExportOptimizeFor
        {
            get { return _enOptimizeFor; }
            set { _enOptimizeFor = value; }
        }

        #region IExportAsFixedFormatParams Members

        /// <summary>
        /// The explicit implementations below route the common export settings to the base class's
        /// properties, so each value is stored in one place.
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
