/*
 * A Windows Forms dialog that shows and edits Visio fixed-format export settings held in an
 * ExportVisioParameters object. On Load it creates that object if none was assigned, calls its
 * Load method and copies range, printing and format values into the controls. Two change handlers
 * keep dependent controls in step while the user edits. OnOk copies the control states back into
 * the same object and calls Persist, so changes are kept only if the caller invokes OnOk.
 * Doc2Convert is only stored and returned here.
 */
using System;
using Visio = Microsoft.Office.Interop.Visio;
using Com.daldaTia.WorkAddInRes;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    [ComVisible(false)]
    [ExcludeFromCodeCoverage]
    public class VisioOptionsForm : LocalizableVisioOptionsForm
    {
        private Visio.Document m_Doc2Convert = null;
        /// <summary>
        /// Shared by the Load handler, updateParams and OnOk; it stays null until set through
        /// ExportParams or created in the Load handler.
        /// </summary>
        private ExportVisioParameters m_exportParameters = null;

        public VisioOptionsForm()
            : base()
        {
            // Setting Checked from code later in the Load handler also raises these CheckedChanged
            // handlers whenever the value changes.
            this.Load += new System.EventHandler(this.VisioOptionsForm_Load);
            this.radioButtonPages.CheckedChanged += new System.EventHandler(this.RadioButtonPages_CheckedChanged);
            this.checkBoxISO.CheckedChanged += new System.EventHandler(this.checkBoxISO_CheckedChanged);
        }

        /// <summary>
        /// Runs on both check and uncheck, so the two page bounds are editable only while the
        /// page-range option is selected.
        /// </summary>
        private void RadioButtonPages_CheckedChanged(object sender, EventArgs e)
        {
            this.domainUpDown1.Enabled = this.radioButtonPages.Checked;
            this.domainUpDown2.Enabled = this.radioButtonPages.Checked;
        }

        public Visio.Document Doc2Convert
        {
            get { return m_Doc2Convert; }
            set { m_Doc2Convert = value; }
        }

        public ExportVisioParameters ExportParams
        {
            get { return m_exportParameters; }
            set { m_exportParameters = value; }
        }

        private void VisioOptionsForm_Load(Object sender, EventArgs e)
        {
            // Load is called on a caller-supplied object as well as on a new one.
            if (m_exportParameters == null)
            {
                m_exportParameters = new ExportVisioParameters();
            }
            m_exportParameters.Load();
            // Only the radio button for the stored range is touched. The others keep their
            // designer state, and a range outside these five cases changes none of them.
            switch (m_exportParameters.Range)
            {
                case Visio.VisPrintOutRange.visPrintAll:
                    this.radioButtonAll.Enabled = true;
                    this.radioButtonAll.Checked = true;
                    break;
                case Visio.VisPrintOutRange.visPrintCurrentPage:
                    this.radioButtonCurrent.Enabled = true;
                    this.radioButtonCurrent.Checked = true;
                    break;
                case Visio.VisPrintOutRange.visPrintSelection:
                    this.radioButtonSelection.Enabled = true;
                    this.radioButtonSelection.Checked = true;
                    break;
                case Visio.VisPrintOutRange.visPrintCurrentView:
                    this.radioButtonView.Enabled = true;
                    this.radioButtonView.Checked = true;
                    break;
                case Visio.VisPrintOutRange.visPrintFromTo:
                    this.radioButtonPages.Enabled = true;
                    this.radioButtonPages.Checked = true;
                    this.domainUpDown1.Enabled = true;
                    this.domainUpDown2.Enabled = true;
                    this.domainUpDown1.Value = this.m_exportParameters.Start;
                    this.domainUpDown2.Value = this.m_exportParameters.End;
                    this.label3.Enabled = true;
                    this.label4.Enabled = true;
                    break;
            }
            // printing options
            this.checkBoxColor.Checked = this.m_exportParameters.ColorAsBlack;
            this.checkBoxBackground.Checked = this.m_exportParameters.IncludeBackground;
            this.checkBoxDocumentProperties.Checked = this.m_exportParameters.IncludeDocProperties;
            // When the flag is false the checkbox keeps its designer state rather than being
            // cleared.
            if (this.m_exportParameters.DocStructureTags)
            {
                this.checkBoxDocumentStructureTags.Enabled = true;
                this.checkBoxDocumentStructureTags.Checked = true;
            }
            // for export format
            switch (this.m_exportParameters.ExportFormat)
            {
                case Visio.VisFixedFormatTypes.visFixedFormatPDF:
                    this.groupBoxPDF.Visible = true;
                    this.groupBoxXPS.Visible = false;
                    if (this.m_exportParameters.UseISO19005_1)
                    {
                        // This raises checkBoxISO_CheckedChanged after the document-properties box
                        // was set above. For example, a stored IncludeDocProperties of false with
                        // UseISO19005_1 true ends with that box checked and disabled.
                        this.checkBoxISO.Checked = true;
                    }
                    if (this.m_exportParameters.BitmapMissingFonts)
                    {
                        this.checkBoxBitmapText.Checked = true;
                    }
                    break;
                case Visio.VisFixedFormatTypes.visFixedFormatXPS:
                    this.groupBoxPDF.Visible = false;
                    this.groupBoxXPS.Visible = true;
                    if (this.m_exportParameters.KeepIRM)
                    {
                        this.checkBoxPreserve.Enabled = true;
                        this.checkBoxPreserve.Checked = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// While ISO 19005-1 (PDF/A-1) is on, document properties and bitmap text are forced on and
        /// locked. Turning it off only re-enables them and leaves their checked state unchanged.
        /// </summary>
        private void checkBoxISO_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxISO.Checked)
            {
                this.checkBoxDocumentProperties.Checked = true;
                this.checkBoxDocumentProperties.Enabled = false;
                this.checkBoxBitmapText.Checked = true;
                this.checkBoxBitmapText.Enabled = false;
            }
            else
            {
                this.checkBoxDocumentProperties.Enabled = true;
                this.checkBoxBitmapText.Enabled = true;
            }
        }

        private void updateParams()
        {
            // printing options
            if (this.radioButtonAll.Checked)
            {
                m_exportParameters.Range = Visio.VisPrintOutRange.visPrintAll;
            }
            else if (this.radioButtonCurrent.Checked)
            {
                m_exportParameters.Range = Visio.VisPrintOutRange.visPrintCurrentPage;
            }
            else if (this.radioButtonSelection.Checked)
            {
                m_exportParameters.Range = Visio.VisPrintOutRange.visPrintSelection;
            }
            else if (this.radioButtonPages.Checked)
            {
                m_exportParameters.Range = Visio.VisPrintOutRange.visPrintFromTo;
                m_exportParameters.Start = (int)this.domainUpDown1.Value;
                m_exportParameters.End = (int)this.domainUpDown2.Value;
            }
            else if (this.radioButtonView.Checked)
            {
                m_exportParameters.Range = Visio.VisPrintOutRange.visPrintCurrentView;
            }
            this.m_exportParameters.ColorAsBlack = this.checkBoxColor.Checked;
            this.m_exportParameters.IncludeBackground = this.checkBoxBackground.Checked;
            this.m_exportParameters.IncludeDocProperties = this.checkBoxDocumentProperties.Checked;
            this.m_exportParameters.DocStructureTags = this.checkBoxDocumentStructureTags.Checked;
            // export format
            this.m_exportParameters.KeepIRM = this.checkBoxPreserve.Checked;
            this.m_exportParameters.UseISO19005_1 = this.checkBoxISO.Checked;
            this.m_exportParameters.BitmapMissingFonts = this.checkBoxBitmapText.Checked;
        }

        public void OnOk()
        {
            // Must run before Persist so that the saved values match the form. m_exportParameters
            // must be non-null here, so OnOk relies on the Load handler having run or on
            // ExportParams having been set.
            updateParams();
            this.m_exportParameters.Persist();
        }
    }
}
