using System.Runtime.InteropServices;
using Microsoft.Win32;
using daldaTia.IWInterfaces;


namespace Com.daldaTia.iwAddinExtension
{

    /// <summary>
    /// Implimentation of IfDataObject interface to Persist Command input param data to registry. 
    /// </summary>
    [Guid("F8AB95B5-1674-45d5-9E36-231CFF4EB64A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class PersistParams
    {
        #region Private Member variables

        /// <summary>
        /// member variable holds the output file name.
        /// </summary>
        protected object m_OutputFileName;

        /// <summary>
        /// member variable implements the "OpenAfterExport" property from IfDataObject interface.
        /// </summary>
        protected bool m_OpenAfterExport;

        /// <summary>
        /// member variable to hold "keeprsm" property of Save As command.
        /// </summary>
        protected bool m_KeepIRM;


        /// <summary>
        /// member variable to hold "UseISO19005_1" property of Save As command.
        /// </summary>
        protected bool m_UseISO19005_1;

        /// <summary>
        /// member variable to hold "Bitmapmissingfonts" property of Save As command.
        /// </summary>
        protected bool m_BitmapMissingFonts;

        /// <summary>
        /// member variable to hold the OptimizeFor property of Save As command.
        /// </summary>
        private OptimizeFor _enOptimizeFor;

        /// <summary>
        /// member variable to hold the registry configuration details.
        /// </summary>
        protected RegistryKey m_reg;

        #endregion

        #region private members

        private string ExportAsFixedFormatPath = @"SOFTWARE\Jaldenex\WorkSite\8.0\iManExt\ExportAsFixedFormat";

        private string GeneralSubkey = "General";
        private string strOpenAfterExport = "OpenAfterExport";

        private string strUseISO19005_1 = "UseISO19005_1";

        private string strBitmapMissingFonts = "BitmapMissingFonts";

        private string strKeepIRM = "KeepIRM";

        private string PDFSubkey = "PDF";

        private string XPSSubkey = "XPS";


        #endregion

        #region Constructor

        /// <summary>
        /// constructor to initialize the member variables/
        /// </summary>
        public PersistParams()
        {
            m_OutputFileName = null;
            m_OpenAfterExport = true;
            m_KeepIRM = true;
            // These defaults stay in force when the registry has no value or a value that does not
            // parse.
            m_BitmapMissingFonts = true; // By default true
            m_UseISO19005_1 = false; // By default false
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// implements "OutputFileName" property from the IfDataObject interface.
        /// </summary>
        public object OutputFileName
        {
            get { return m_OutputFileName; }
            set { m_OutputFileName = value; }
        }

        /// <summary>
        /// implements "OpenAfterExport" property from the IfDataobject interface.
        /// </summary>
        public bool OpenAfterExport
        {
            get { return m_OpenAfterExport; }
            set { m_OpenAfterExport = value; }
        }

        /// <summary>
        /// implements "SaveDisposition" and "RelateToFixedFormatDocument" of IExportAsFixedFormatParams.
        /// </summary>
        public IWEnumSaveDisposition SaveDisposition { get; set; }

        public bool RelateToFixedFormatDocument { get; set; }

        /// <summary>
        /// implements "keepIRM" property from the IfDataobject interface.
        /// </summary>
        public bool KeepIRM
        {
            get { return m_KeepIRM; }
            set { m_KeepIRM = value; }
        }

        /// <summary>
        /// implements "BitmapmissinggFonts" property from the IfDataobject interface.
        /// </summary>
        public bool BitmapMissingFonts
        {
            get { return m_BitmapMissingFonts; }
            set { m_BitmapMissingFonts = value; }
        }

        /// <summary>
        /// implements "UseISO19005_1" property from the IfDataobject interface.
        /// </summary>
        public bool UseISO19005_1
        {
            get { return m_UseISO19005_1; }
            set { m_UseISO19005_1 = value; }
        }

        /// <summary>
        /// Do the actual loading of the input param. 
        /// </summary>
        /// <returns> true always.</returns>
        internal virtual bool Load()
        {
            bool blRetVal = true;
            bool parseStatus=false;

            try
            {

                // The opened key is kept in m_reg, so Persist skips the create step when Load
                // found it.
                m_reg = Registry.CurrentUser.OpenSubKey(ExportAsFixedFormatPath, true);
                if (m_reg != null)
                {
                    RegistryKey generalRegSubKey = m_reg.OpenSubKey(GeneralSubkey);
                    if (generalRegSubKey != null)
                    {
                        generalRegSubKey.Close();
                    }

                    RegistryKey pdfRegSubKey = m_reg.OpenSubKey(PDFSubkey);
                    if (pdfRegSubKey != null)
                    {
                        parseStatus = false;
                        // Values are read as strings, so SetValue in Persist must keep writing
                        // bools, which are stored as "True" or "False".
                        if (bool.TryParse((string)pdfRegSubKey.GetValue(strUseISO19005_1), out parseStatus))
                        {
                            m_UseISO19005_1 = parseStatus;
                        }
                        parseStatus = false;
                        if (bool.TryParse((string)pdfRegSubKey.GetValue(strBitmapMissingFonts), out parseStatus))
                        {
                            m_BitmapMissingFonts = parseStatus;
                        }
                        pdfRegSubKey.Close();
                    }
         
          
                    RegistryKey xpsRegSubKey = m_reg.OpenSubKey(XPSSubkey);
                    if (xpsRegSubKey != null)
                    {
                        // Unlike the PDF values, a missing or unparsable KeepIRM value turns the
                        // option off rather than keeping the default.
                        m_KeepIRM = bool.TryParse((string)xpsRegSubKey.GetValue(strKeepIRM), out parseStatus) && parseStatus;
						
                        xpsRegSubKey.Close();
                    }
                }
            }
            catch { /* do nothing*/}
            return blRetVal;
        }

        /// <summary>
        /// Do the actual persist of the input param. 
        /// </summary>
        /// <returns> false always.</returns>
        internal virtual bool Persist()
        {
            bool blRetVal = false;
            // When Load did not run or found no key, the whole tree is created first; the key is
            // then reopened writable in both cases.
            if (m_reg == null)
            {
                m_reg = Registry.CurrentUser.CreateSubKey(ExportAsFixedFormatPath);

                //Create sub keys
                m_reg.CreateSubKey(GeneralSubkey);
                m_reg.CreateSubKey(PDFSubkey);
                m_reg.CreateSubKey(XPSSubkey);
                m_reg.Close();
            }
            m_reg = Registry.CurrentUser.OpenSubKey(ExportAsFixedFormatPath, true);

            if (m_reg != null)
            {
                RegistryKey generalRegSubKey = m_reg.OpenSubKey(GeneralSubkey, true);
                if (generalRegSubKey == null)
                {
                    generalRegSubKey = m_reg.CreateSubKey(GeneralSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                if (generalRegSubKey != null)
                {
                    generalRegSubKey.SetValue(strOpenAfterExport, m_OpenAfterExport);
                    generalRegSubKey.Close();
                }

                RegistryKey pdfRegSubKey = m_reg.OpenSubKey(PDFSubkey, true);
                if (pdfRegSubKey == null)
                {
                    pdfRegSubKey = m_reg.CreateSubKey(PDFSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                if (pdfRegSubKey != null)
                {
                    pdfRegSubKey.SetValue(strUseISO19005_1, m_UseISO19005_1);

                    pdfRegSubKey.SetValue(strBitmapMissingFonts, m_BitmapMissingFonts);
             
                    pdfRegSubKey.Close();
                }
                RegistryKey xpsRegSubKey = m_reg.OpenSubKey(XPSSubkey, true);
                if (xpsRegSubKey == null)
                {
                    xpsRegSubKey = m_reg.CreateSubKey(XPSSubkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                if (xpsRegSubKey != null)
                {
                    xpsRegSubKey.SetValue(strKeepIRM, m_KeepIRM);
                    xpsRegSubKey.Close();
                }
            }

            return blRetVal;
        }

        /// <summary>
        /// implements "ExportOptimizeFor" property from the IfDataobject interface.
        /// </summary>
        public OptimizeFor ExportOptimizeFor
        {
            get
            {
                return _enOptimizeFor;
            }
            set
            {
                _enOptimizeFor = value;
            }
        }
        #endregion
    }
}
