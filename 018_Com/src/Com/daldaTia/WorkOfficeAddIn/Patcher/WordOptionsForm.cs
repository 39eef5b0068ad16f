using System;
using Com.daldaTia.WorkAddInRes;
using Microsoft.Office.Interop.Word;
using System.Runtime.InteropServices;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /* @class       WordOptionsForm
     * @brief       Captures the user preferences for exporting from Word.
    */

    [ComVisible(false)]
    internal class WordOptionsForm : LocalizableWordOptionsForm
    {
        public WordOptionsForm()
        {
            this.radioButtonPages.CheckedChanged += new EventHandler(this.radioButtonPages_CheckedChanged);
            this.checkBoxBookmarks.CheckedChanged += new EventHandler(this.checkBoxBookmarks_CheckedChanged);
            this.checkBoxISO.CheckedChanged += new EventHandler(this.checkBoxISO_CheckedChanged);
            this.Load += new EventHandler(WordOptionsForm_Load);
        }

        public Document Doc2Convert { get; set; }

        public ExportWordParameters ExportParams { get; set; }

        /// <summary>
        /// Fills the controls from the saved settings; a fresh parameter set is made when the host
        /// supplied none.
        /// </summary>
        void WordOptionsForm_Load(object sender, EventArgs e)
        {
            if (ExportParams == null)
            {
                ExportParams = new ExportWordParameters();
            }
            ExportParams.Load();

            switch (ExportParams.Range)
            {
                case WdExportRange.wdExportCurrentPage:
                    radioButtonCurrent.Checked = true;
                    break;
                case WdExportRange.wdExportSelection:
                    radioButtonSelection.Checked = true;
                    break;
                case WdExportRange.wdExportFromTo:
                    radioButtonPages.Checked = true;
                    domainUpDown1.Value = Math.Max(1, ExportParams.From);
                    domainUpDown2.Value = Math.Max(1, ExportParams.To);
                    break;
                default:
                    radioButtonAll.Checked = true;
                    break;
            }
            radioButtonPages_CheckedChanged(this, EventArgs.Empty);
            radioButtonSelection.Enabled = Doc2Convert != null;

            radioButtonMarkup.Checked = ExportParams.Item == WdExportItem.wdExportDocumentWithMarkup;
            radioButtonDocument.Checked = !radioButtonMarkup.Checked;
            checkBoxBookmarks.Checked = ExportParams.CreateBookmarks != WdExportCreateBookmarks.wdExportCreateNoBookmarks;
            radioButtonWordBookmarks.Checked = ExportParams.CreateBookmarks == WdExportCreateBookmarks.wdExportCreateWordBookmarks;
            radioButtonHeadings.Checked = !radioButtonWordBookmarks.Checked;
            checkBoxBookmarks_CheckedChanged(this, EventArgs.Empty);
            checkBoxDocumentProperties.Checked = ExportParams.IncludeDocProps;
            checkBoxDocumentStructureTags.Checked = ExportParams.DocStructureTags;
            checkBoxBitmapText.Checked = ExportParams.BitmapMissingFonts;
            // Setting ISO fires checkBoxISO_CheckedChanged, which forces document properties on.
            checkBoxISO.Checked = ExportParams.UseISO19005_1;
            groupBoxPDF.Visible = ExportParams.ExportFormat == WdExportFormat.wdExportFormatPDF;
        }

        /// <summary>
        /// Copies control state back into ExportParams.
        /// </summary>
        void updateParams()
        {
            if (radioButtonPages.Checked)
            {
                ExportParams.Range = WdExportRange.wdExportFromTo;
                ExportParams.From = (int)domainUpDown1.Value;
                ExportParams.To = (int)domainUpDown2.Value;
            }
            else if (radioButtonCurrent.Checked)
            {
                ExportParams.Range = WdExportRange.wdExportCurrentPage;
            }
            else if (radioButtonSelection.Checked)
            {
                ExportParams.Range = WdExportRange.wdExportSelection;
            }
            else
            {
                ExportParams.Range = WdExportRange.wdExportAllDocument;
            }

            ExportParams.Item = radioButtonMarkup.Checked ? WdExportItem.wdExportDocumentWithMarkup : WdExportItem.wdExportDocumentContent;
            if (!checkBoxBookmarks.Checked)
            {
                ExportParams.CreateBookmarks = WdExportCreateBookmarks.wdExportCreateNoBookmarks;
            }
            else
            {
                ExportParams.CreateBookmarks = radioButtonWordBookmarks.Checked ? WdExportCreateBookmarks.wdExportCreateWordBookmarks : WdExportCreateBookmarks.wdExportCreateHeadingBookmarks;
            }
            ExportParams.IncludeDocProps = checkBoxDocumentProperties.Checked;
            ExportParams.DocStructureTags = checkBoxDocumentStructureTags.Checked;
            ExportParams.BitmapMissingFonts = checkBoxBitmapText.Checked;
            ExportParams.UseISO19005_1 = checkBoxISO.Checked;
        }

        /// <summary>
        /// Parameters are refreshed from the controls before Persist, or the loaded values are
        /// written back.
        /// </summary>
        public void OnOk()
        {
            updateParams();
            ExportParams.Persist();
        }

        private void radioButtonPages_CheckedChanged(object sender, EventArgs e)
        {
            domainUpDown1.Enabled = radioButtonPages.Checked;
            domainUpDown2.Enabled = radioButtonPages.Checked;
        }

        private void checkBoxBookmarks_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonHeadings.Enabled = checkBoxBookmarks.Checked;
            radioButtonWordBookmarks.Enabled = checkBoxBookmarks.Checked;
        }

        void checkBoxISO_CheckedChanged(object sender, EventArgs e)
        {
            // The ISO option always includes document properties.
            if (checkBoxISO.Checked)
            {
                checkBoxDocumentProperties.Checked = true;
            }
            checkBoxDocumentProperties.Enabled = !checkBoxISO.Checked;
        }
    }
}
