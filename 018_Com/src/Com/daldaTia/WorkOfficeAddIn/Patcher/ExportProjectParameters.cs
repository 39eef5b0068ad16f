/*
 * Holds the settings for exporting a Project document to a fixed format and saves part of them
 * under a ProjectParams subkey of the base class's m_reg key. All values live in auto-properties:
 * the constructor sets defaults, Load replaces any that parse from the registry, and Persist
 * writes them back. The saved set is the document-properties and markup flags plus the from and to
 * dates. Export format, archive format and the extension pointer stay in memory only. Shared
 * settings, including the optimize setting, are forwarded to the base class.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    using Com.daldaTia.iwAddinObjects;
    using Com.daldaTia.iwAddinExtension;
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.MSProject;
    using Microsoft.Win32;
    using global::daldaTia.IWInterfaces;

    [ComVisible(false)]
    public class ExportProjectParameters : PersistParams, IExportAsFixedFormatProjectParams, IExportAsFixedFormatParams
    {
        /// <summary>
        /// Subkey and value names. They must match between Load and Persist.
        /// </summary>
        private string ProjectSubkey = "ProjectParams";
        private string strIncludeDocumentProperties = "IncludeDocumentProperties";
        private string strIncludeDocumentMarkup = "IncludeDocumentMarkup";
        private string strFromDate = "FromDate";
        private string strToDate = "ToDate";

        /* Constructor */

        public ExportProjectParameters()
        {
            // FromDate, ToDate and FixedFormatExtClassPtr are not set here, so a new instance has
            // null dates and no range.
            ExportFormat = PjDocExportType.pjPDF;
            IncludeDocProperties = true;
            IncludeDocumentMarkup = true;
            ArchiveFormat = false;
        }

        /* Public Methods */

        internal override bool Load()
        {
            // Starts true, so an exception from base.Load still reports success. Every exception
            // here is swallowed.
            bool returnResult = true;
            try
            {
                returnResult = base.Load();
                if (m_reg != null)
                {
                    // Fetch the values from the keys.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(ProjectSubkey);
                    // A missing subkey leaves the constructor defaults, including the null dates.
                    if (outerSubkey != null)
                    {
                        DateTime date;
                        // Dates are parsed with the current culture, the same culture whose
                        // ToString text Persist wrote, so a saved DateTime comes back apart from
                        // fractions of a second that its text drops. A failed parse or a deleted
                        // value keeps the current date.
                        if (DateTime.TryParse((string)outerSubkey.GetValue(strFromDate), out date))
                        {
                            FromDate = date;
                        }
                        if (DateTime.TryParse((string)outerSubkey.GetValue(strToDate), out date))
                        {
                            ToDate = date;
                        }

                        // Flags were saved as "True"/"False" text. Text that does not parse keeps
                        // the current value.
                        bool result;
                        // Include Document Properties
                        if (bool.TryParse((string)outerSubkey.GetValue(strIncludeDocumentProperties), out result))
                        {
                            IncludeDocProperties = result;
                        }
                        // Include Document Markup
                        if (bool.TryParse((string)outerSubkey.GetValue(strIncludeDocumentMarkup), out result))
                        {
                            IncludeDocumentMarkup = result;
                        }

                        // Done with this subkey.
                        outerSubkey.Close();
                    }
                }
            }
            catch { }
            return returnResult;
        }

        /// <summary>
        /// Returns false if the base save or any step here throws. Values written before the
        /// failure stay written.
        /// </summary>
        internal override bool Persist()
        {
            bool returnResult = true;

            try
            {
                // The base result carries through unless an exception below changes it to false.
                returnResult = base.Persist();

                if (m_reg != null)
                {
                    // Create the outer subkey, if not there.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(ProjectSubkey, true);
                    // The subkey is created only when the writable open finds nothing.
                    if (outerSubkey == null)
                        outerSubkey = m_reg.CreateSubKey(ProjectSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // With it open do the persist.
                    if (outerSubkey != null)
                    {
                        // SetValue saves a bool as its text, which Load reads with bool.TryParse.
                        outerSubkey.SetValue(strIncludeDocumentProperties, IncludeDocProperties);

                        outerSubkey.SetValue(strIncludeDocumentMarkup, IncludeDocumentMarkup);

                        // SetValue cannot store a null value, so a date that is not set is
                        // removed instead, which Load reads back as no range.
                        if (FromDate != null)
                            outerSubkey.SetValue(strFromDate, FromDate);
                        else
                            outerSubkey.DeleteValue(strFromDate, false);

                        // The end date follows the same rule as the start date, independently of
                        // it, so a range with only a start is saved that way.
                        if (ToDate != null)
                            outerSubkey.SetValue(strToDate, ToDate);
                        else
                            outerSubkey.DeleteValue(strToDate, false);

                        // Done with this subkey.
                        outerSubkey.Close();
                    }
                }
            }
            catch
            {
                // Any exception counts as a failed save.
                returnResult = false;
            }
            return returnResult;
        }

        /* Public properties */

        public PjDocExportType ExportFormat
        {
            get;
            set;
        }

        public bool IncludeDocProperties
        {
            get;
            set;
        }
        public bool IncludeDocumentMarkup
        {
            get;
            set;
        }
        /// <summary>
        /// Starts false and is not saved.
        /// </summary>
        public bool ArchiveFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Typed object so that null can mean no date. Load only ever stores a DateTime here.
        /// </summary>
        public object FromDate
        {
            get;
            set;
        }
        public object ToDate
        {
            get;
            set;
        }
        /// <summary>
        /// Starts null, unlike the Excel class, which defaults it to Type.Missing.
        /// </summary>
        public object FixedFormatExtClassPtr
        {
            get;
            set;
        }
        #region IExportAsFixedFormatParams Members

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

        /// <summary>
        /// Forwarded to the base class instead of being held in a field of this class, as the Excel
        /// and PowerPoint classes do.
        /// </summary>
        OptimizeFor IExportAsFixedFormatParams.ExportOptimizeFor
        {
            get { return base.ExportOptimizeFor; }
            set { base.ExportOptimizeFor = value; }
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
