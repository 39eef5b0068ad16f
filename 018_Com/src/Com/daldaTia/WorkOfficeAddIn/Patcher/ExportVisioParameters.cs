/*
 * Holds the settings for exporting a Visio drawing to a fixed-format file and saves some of them
 * under a VisioParams subkey of the base class's m_reg key. Auto-properties carry every value: the
 * constructor sets defaults, Load overwrites those it can parse from the registry, and Persist
 * writes them back. Intent, black colour output, background, document properties and structure
 * tags are saved. Format, print range and start and end pages are not. Shared settings, including
 * the optimize setting, are forwarded to the base class.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    using Com.daldaTia.iwAddinObjects;
    using Com.daldaTia.iwAddinExtension;
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.Visio;
    using Microsoft.Win32;
    using global::daldaTia.IWInterfaces;

    [ComVisible(false)]
    public class ExportVisioParameters : PersistParams, IExportAsFixedFormatVisioParams, IExportAsFixedFormatParams
    {
        /// <summary>
        /// Subkey and value names. Load and Persist share them, so changing one string orphans
        /// earlier saved values.
        /// </summary>
        private string VisioSubkey = "VisioParams";
        private string strIntent = "Intent";
        private string strColorAsBlack = "ColorAsBlack";
        private string strIncludeBackground = "IncludeBackground";
        private string strIncludeDocumentProperties = "IncludeDocumentProperties";
        private string strDocumentStructureTags = "DocumentStructureTags";

        /* Constructor */

        public ExportVisioParameters()
        {
            ExportFormat = VisFixedFormatTypes.visFixedFormatPDF;
            Intent = VisDocExIntent.visDocExIntentPrint;
            // Start and End begin at 0 with a print-all range. None of the three is saved, so a
            // page range has to be set again on each new instance.
            Range = VisPrintOutRange.visPrintAll;
            Start = 0;
            End = 0;
            ColorAsBlack = false;
            // Background, document properties and structure tags start on; black colour output
            // starts off.
            IncludeBackground = true;
            IncludeDocProperties = true;
            DocStructureTags = true;
        }

        /* Public Methods */

        internal override bool Load()
        {
            // Starts true, so an exception thrown by base.Load still reports success. All
            // exceptions are swallowed.
            bool returnResult = true;
            try
            {
                // The base settings load first, and their result is returned.
                returnResult = base.Load();
                if (m_reg != null)
                {
                    // Fetch the values from the keys.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(VisioSubkey);
                    // With no subkey saved yet, the constructor defaults remain.
                    if (outerSubkey != null)
                    {
                        string strVal;
                        // Intent
                        strVal = (string)outerSubkey.GetValue(strIntent);
                        // The strings match those Persist writes. A missing value or unknown text
                        // leaves Intent unchanged.
                        switch (strVal)
                        {
                            case "OptimizeForOnScreen": Intent = VisDocExIntent.visDocExIntentScreen; break;
                            case "OptimizeForPrint": Intent = VisDocExIntent.visDocExIntentPrint; break;
                        }

                        // Each flag is replaced only when its stored text parses as a bool, such
                        // as the "True" or "False" that Persist writes.
                        bool result;
                        // Color As Black
                        if (bool.TryParse((string)outerSubkey.GetValue(strColorAsBlack), out result))
                        {
                            ColorAsBlack = result;
                        }

                        // Include Background
                        if (bool.TryParse((string)outerSubkey.GetValue(strIncludeBackground), out result))
                        {
                            IncludeBackground = result;
                        }
                         // Include Document Properties
                       if (bool.TryParse((string)outerSubkey.GetValue(strIncludeDocumentProperties), out result))
                        {
                            IncludeDocProperties = result;
                        }

                       // Document Structure Tags
                       if (bool.TryParse((string)outerSubkey.GetValue(strDocumentStructureTags), out result))
                       {
                           DocStructureTags = result;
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
        /// Returns false on any exception. Values already written are left in place.
        /// </summary>
        internal override bool Persist()
        {
            bool returnResult = true;

            try
            {
                // The base result passes through unless an exception below makes it false.
                returnResult = base.Persist();

                if (m_reg != null)
                {
                    // Create the outer subkey, if not there.
                    RegistryKey outerSubkey = m_reg.OpenSubKey(VisioSubkey, true);
                    // A null means the subkey is missing, so it is created with read/write access
                    // to its tree.
                    if (outerSubkey == null)
                        outerSubkey = m_reg.CreateSubKey(VisioSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // With it open do the persist.
                    if (outerSubkey != null)
                    {
                        // The intent enum has these two values, so one of the cases always writes.
                        switch (Intent)
                        {
                            case VisDocExIntent.visDocExIntentScreen: outerSubkey.SetValue(strIntent, "OptimizeForOnScreen"); break;
                            case VisDocExIntent.visDocExIntentPrint: outerSubkey.SetValue(strIntent, "OptimizeForPrint"); break;
                        }

                        // SetValue stores each bool as its ToString text, which Load parses back.
                        outerSubkey.SetValue(strColorAsBlack, ColorAsBlack);

                        outerSubkey.SetValue(strIncludeBackground, IncludeBackground);

                        outerSubkey.SetValue(strIncludeDocumentProperties, IncludeDocProperties);

                        outerSubkey.SetValue(strDocumentStructureTags, DocStructureTags);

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

        public VisFixedFormatTypes ExportFormat
        {
            get;
            set;
        }

        public VisDocExIntent Intent
        {
            get;
            set;
        }

        /// <summary>
        /// Not saved; it starts as print-all.
        /// </summary>
        public VisPrintOutRange Range
        {
            get;
            set;
        }
        public int Start
        {
            get;
            set;
        }

        public int End
        {
            get;
            set;
        }

        public bool ColorAsBlack
        {
            get;
            set;
        }

        public bool IncludeBackground
        {
            get;
            set;
        }

        public bool IncludeDocProperties
        {
            get;
            set;
        }

        public bool DocStructureTags
        {
            get;
            set;
        }
        #region IExportAsFixedFormatParams Members

        /// <summary>
        /// The explicit implementations below send the shared export settings to the base class, so
        /// each value is held once.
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

        /// <summary>
        /// Forwarded to the base class rather than held in a field of this class.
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
