/*
 * Captures the user's choices for exporting an Excel workbook to a fixed format. On the form's
 * Load event it makes sure a parameter object exists, loads its stored settings and reflects them
 * in the radio buttons, check boxes and the PDF or XPS group. CheckedChanged handlers keep
 * dependent controls enabled or locked while the user edits. OnOk copies the controls back into
 * the parameter object and persists it, so ExportParams must be set before the form first loads
 * for the caller's object to be the one that is filled in.
 */
using System;
using Com.daldaTia.WorkAddInRes;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /* @class       ExcelOptionsForm
     * @brief       The ExcelOptionsForm form is used to capture the user preferences
     *              for exporting from Excel.
    */

    [ComVisible(false)]
    internal class ExcelOptionsForm : LocalizableExcelOptionsForm
    {
        Workbook m_Doc2Convert;
        ExportExcelParameters m_exportParameters;

        /// <summary>
        /// The handlers are wired here so they are already attached when Load sets the initial
        /// checked states, and those assignments fire them.
        /// </summary>
        public ExcelOptionsForm()
        {
            this.radioButtonPages.CheckedChanged += new System.EventHandler(this.radioButtonPages_CheckedChanged);
            this.checkBoxISO.CheckedChanged += new System.EventHandler(this.checkBoxISO_CheckedChanged);
            this.Load += new System.EventHandler(ExcelOptionsForm_Load);
            this.radioButtonSelection.CheckedChanged += new System.EventHandler(this.RadioButtonSelection_CheckedChanged);
        }

        public Workbook Doc2Convert
        {
            set
            {
                m_Doc2Convert = value;
            }
            get
            {
                return m_Doc2Convert;
            }
        }

        public ExportExcelParameters ExportParams
        {
            set
            {
                m_exportParameters = value;
            }
            get
            {
                return m_exportParameters;
            }
        }

        void ExcelOptionsForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Covers a form shown without ExportParams; the new instance then gets its values
                // from Load just like a supplied one.
                if (m_exportParameters == null)
                {
                    m_exportParameters = new ExportExcelParameters();
                }
                // Load is called on the parameters, whether supplied or just created, before any
                // control is set from them.
                m_exportParameters.Load();

                this.radioButtonActiveSheet.Enabled = true;

                //then check the default radiobutton based on the registry settings
                switch (m_exportParameters.PublishWhat)
                {
                    case XlPublishWhat.publishActiveSheets:
                        this.radioButtonActiveSheet.Checked = true;
                        break;
                    case XlPublishWhat.publishSelection:
                        this.radioButtonSelection.Enabled = true;
                        this.radioButtonSelection.Checked = true;
                        break;
                    case XlPublishWhat.publishTable:
                        this.radioButtonTable.Enabled = true;
                        this.radioButtonTable.Checked = true;
                        break;
                    case XlPublishWhat.publishWorkbook:
                        this.radioButtonWorkbook.Enabled = true;
                        this.radioButtonWorkbook.Checked = true;
                        break;
                    case XlPublishWhat.publishRange:
                        this.radioButtonPages.Enabled = true;
                        this.radioButtonPages.Checked = true;
                        // The casts need From and To to hold boxed integers; a Type.Missing value
                        // throws here, and the exception is rethrown to the code that showed the
                        // form.
                        domainUpDown1.Value = (int)m_exportParameters.From;
                        domainUpDown2.Value = (int)m_exportParameters.To;
                        break;
                }
                //set the param options
                if ((bool)m_exportParameters.IgnorePrintAreas)
                {
                    checkBoxIgnorePrintAreas.Checked = true;
                }
                if ((bool)m_exportParameters.IncludeDocProperties)
                {
                    checkBoxDocumentProperties.Checked = true;
                }

                switch (m_exportParameters.ExportFormat)
                {
                    case XlFixedFormatType.xlTypePDF:
                        groupBoxPDF.Visible = true;
                        groupBoxXPS.Visible = false;
                        // Checking this box fires checkBoxISO_CheckedChanged, which also checks
                        // and locks the document-properties box, whatever value was set for it
                        // just above.
                        if (m_exportParameters.UseISO19005_1 == true)
                        {
                            this.checkBoxISO.Checked = true;
                        }
                        break;
                    case XlFixedFormatType.xlTypeXPS:
                        groupBoxPDF.Visible = false;
                        groupBoxXPS.Visible = true;
                        // The preserve box is enabled only when the stored XPS setting is true;
                        // otherwise it keeps its designer state.
                        if (m_exportParameters.KeepIRM == true)
                        {
                            checkBoxPreserve.Enabled = true;
                            checkBoxPreserve.Checked = true;
                        }
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the control states into m_exportParameters; called by OnOk before Persist.
        /// </summary>
        void updateParams()
        {
            if (radioButtonAll.Checked == true)
            {
                // Type.Missing marks the COM optional argument as omitted, so no page bounds are
                // passed on; PublishWhat is left unchanged in this branch.
                m_exportParameters.From = System.Type.Missing;
                m_exportParameters.To = System.Type.Missing;
            }
            else if (radioButtonPages.Checked == true)
            {
                // For example, Pages with 2 and 5 entered gives From = 2, To = 5 and PublishWhat =
                // publishRange.
                m_exportParameters.From = (int)domainUpDown1.Value;
                m_exportParameters.To = (int)domainUpDown2.Value;

                m_exportParameters.PublishWhat = XlPublishWhat.publishRange;
            }
            // This chain runs independently of the one above: if any of these four buttons is also
            // checked, it overwrites the publishRange value set for Pages.
            if (radioButtonActiveSheet.Checked == true)
            {
                m_exportParameters.PublishWhat = XlPublishWhat.publishActiveSheets;
            }
            else if (radioButtonSelection.Checked == true)
            {
                m_exportParameters.PublishWhat = XlPublishWhat.publishSelection;
            }
            else if (radioButtonTable.Checked == true)
            {
                m_exportParameters.PublishWhat = XlPublishWhat.publishTable;
            }
            else if (radioButtonWorkbook.Checked == true)
            {
                m_exportParameters.PublishWhat = XlPublishWhat.publishWorkbook;
            }

            m_exportParameters.IncludeDocProperties = checkBoxDocumentProperties.Checked;
            // Read even when the XPS group is hidden, so the value saved is whatever state the box
            // has.
            m_exportParameters.KeepIRM = checkBoxPreserve.Checked;
            m_exportParameters.UseISO19005_1 = checkBoxISO.Checked;
            // IgnorePrintAreas is written from the box's Checked state even while
            // RadioButtonSelection_CheckedChanged has it disabled.
            if (checkBoxIgnorePrintAreas.Checked == true)
            {
                m_exportParameters.IgnorePrintAreas = true;
            }
            else if (checkBoxIgnorePrintAreas.Checked == false)
            {
                m_exportParameters.IgnorePrintAreas = false;
            }
        }

        public void OnOk()
        {
            // Order matters: the controls are copied into the parameters first, so Persist saves
            // the user's choices rather than the loaded values.
            updateParams();
            m_exportParameters.Persist();
        }

        private void radioButtonPages_CheckedChanged(object sender, System.EventArgs e)
        {
            // The two page-number controls are editable only while the page-range option is
            // selected.
            if (radioButtonPages.Checked == true)
            {
                this.domainUpDown1.Enabled = true;
                this.domainUpDown2.Enabled = true;
            }
            else
            {
                this.domainUpDown1.Enabled = false;
                this.domainUpDown2.Enabled = false;
            }
        }

        void checkBoxISO_CheckedChanged(object sender, EventArgs e)
        {
            // PDF/A export forces document properties on; unchecking ISO re-enables the box but
            // leaves it checked.
            if (checkBoxISO.Checked == true)
            {
                checkBoxDocumentProperties.Checked = true;
                checkBoxDocumentProperties.Enabled = false;
            }
            else
            {
                checkBoxDocumentProperties.Enabled = true;
            }
        }

        private void RadioButtonSelection_CheckedChanged(object sender, EventArgs e)
        {
            // The print-areas option is locked while exporting a selection, but its checked state
            // is kept.
            if (radioButtonSelection.Checked == true)
            {
                checkBoxIgnorePrintAreas.Enabled = false;
            }
            else
            {
                checkBoxIgnorePrintAreas.Enabled = true;
            }
        }
    }
}
