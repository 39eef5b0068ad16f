/*
 * Shows a dialog of PowerPoint export options, filled from an ExportPowerPointParameters object
 * when it loads and written back to that object when OnOk is called. On Load it makes a parameters
 * object if the caller gave none, fills both combo boxes, calls Load on the parameters, and then
 * sets the range, publish, checkbox and format controls from them. Change handlers keep the
 * dependent controls in step. The slides-per-page handler writes OutputType into the parameters as
 * soon as the selection changes, while every other setting is copied only by updateParams. OnOk
 * runs updateParams and then Persist.
 */
using System;

using System.Runtime.InteropServices;

using Microsoft.Win32;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

using daldaTia.Common.Properties;
using System.Windows.Forms;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /*! \brief Extends LocalizablePPOptionsForm */
    [ComVisible(false)]
    class PPOptionsForm : daldaTia.WorkAddInRes.LocalizablePPOptionsForm
    {
        #region Private data members

        private Microsoft.Office.Interop.PowerPoint.Presentation m_Doc2Convert;
        /// <summary>
        /// Shared by every handler and by OnOk. Load creates it if the caller left it null, the
        /// handlers read and change it, and OnOk persists it.
        /// </summary>
        private ExportPowerPointParameters m_exportParameters;

        #endregion

        #region Constructors

        /*! \brief Constructor for PPOptionsForm */
        public PPOptionsForm()
        {
            // These handlers also run during Load, because Load sets SelectedItem and Checked on
            // these controls. By then m_exportParameters already exists, which the two combo
            // handlers rely on.
            this.comboBoxSlidesPerPage.SelectedIndexChanged += new EventHandler(comboBoxSlidesPerPage_SelectedIndexChanged);
            this.comboBoxPublishWhat.SelectedIndexChanged += new EventHandler(comboBoxPublishWhat_SelectedIndexChanged);
            this.checkBoxISO.CheckedChanged += new EventHandler(checkBoxISO_CheckedChanged);
            this.Load += new EventHandler(PPOptionsForm_Load);
        }

        #endregion

        #region Public properties

        /*! \brief Exposes Microsoft.Office.Interop.PowerPoint.Presentation object */
        public Microsoft.Office.Interop.PowerPoint.Presentation Doc2Convert
        {
            get
            {
                return this.m_Doc2Convert;
            }
            set
            {
                this.m_Doc2Convert = value;
            }
        }

        /*! \brief Exposes ExportPowerPointParameters object */
        public ExportPowerPointParameters ExportParams
        {
            get
            {
                return this.m_exportParameters;
            }
            // Assign this before the form is shown so that Load fills the controls from the
            // caller's object instead of a new one.
            set
            {
                this.m_exportParameters = value;
            }
        }


        #endregion                                           
        #region Event Handlers
        private void PPOptionsForm_Load(object sender, EventArgs e)
        {            
            try
            {
                if (null == m_exportParameters)
                {
                    m_exportParameters = new ExportPowerPointParameters();
                }

                // Entries are matched later by their localized text, not by index, so their order
                // only affects display.
                this.comboBoxPublishWhat.Items.Add(LocalizableResources.PP_PUBLISH_SLIDES);
                this.comboBoxPublishWhat.Items.Add(LocalizableResources.PP_PUBLISH_HANDOUTS);
                this.comboBoxPublishWhat.Items.Add(LocalizableResources.PP_PUBLISH_NOTESPAGES);
                this.comboBoxPublishWhat.Items.Add(LocalizableResources.PP_PUBLISH_OUTLINEOVERVIEW);

                // Items are boxed ints, so Load can select them with int values such as
                // SelectedItem = 4. The slides-per-page handler parses the text back into an int
                // and handles only these six values.
                this.comboBoxSlidesPerPage.Items.Add(1);
                this.comboBoxSlidesPerPage.Items.Add(2);
                this.comboBoxSlidesPerPage.Items.Add(3);
                this.comboBoxSlidesPerPage.Items.Add(4);
                this.comboBoxSlidesPerPage.Items.Add(6);
                this.comboBoxSlidesPerPage.Items.Add(9);

                // Runs after the combos are filled and before any control is set, so the controls
                // show the values this call brings in.
                m_exportParameters.Load();

                this.checkBoxFrame.Checked = (m_exportParameters.FrameSlides == MsoTriState.msoTrue) ? true : false;
                this.checkBoxHidden.Checked = (m_exportParameters.PrintHiddenSlides == MsoTriState.msoTrue) ? true : false;
                checkBoxBitmapText.Checked = m_exportParameters.BitmapMissingFonts;

                // Each case enables and checks only its own radio button and never disables the
                // others. A range type not listed here leaves every radio button as the designer
                // set it. The slide range case also enables the page spinner and its two labels.
                switch (m_exportParameters.RangeType)
                {
                    case PpPrintRangeType.ppPrintAll:
                        this.radioButtonAll.Enabled = true;
                        this.radioButtonAll.Checked = true;
                        break;
                    case PpPrintRangeType.ppPrintCurrent:
                        this.radioButtonCurrent.Enabled = true;
                        this.radioButtonCurrent.Checked = true;
                        break;
                    case PpPrintRangeType.ppPrintSelection:
                        this.radioButtonSelection.Enabled = true;
                        this.radioButtonSelection.Checked = true;
                        break;
                    case PpPrintRangeType.ppPrintNamedSlideShow:
                        this.radioButtonCustom.Enabled = true;
                        this.radioButtonCustom.Checked = true;
                        this.comboBoxCustom.Text = m_exportParameters.SlideShowName;
                        break;
                    case PpPrintRangeType.ppPrintSlideRange:
                        this.radioButtonPages.Enabled = true;
                        this.radioButtonPages.Checked = true;
                        this.domainUpDown1.Enabled = true;
                        this.domainUpDown1.Enabled = true;
                        this.label3.Enabled = true;
                        this.label4.Enabled = true;
                        break;
                }

                // Both ppPrintOutputSlides and ppPrintOutputBuildSlides select the slides entry,
                // and updateParams maps that entry back to ppPrintOutputSlides. Each handout case
                // selects a slides-per-page item, which raises that combo's handler. For example,
                // ppPrintOutputFourSlideHandouts selects 4, the handler parses "4", and it stores
                // ppPrintOutputFourSlideHandouts again.
                switch (m_exportParameters.OutputType)
                {
                    case PpPrintOutputType.ppPrintOutputSlides:
                        this.comboBoxPublishWhat.SelectedItem = LocalizableResources.PP_PUBLISH_SLIDES;
                        break;
                    case PpPrintOutputType.ppPrintOutputOutline:
                        this.comboBoxPublishWhat.SelectedItem = LocalizableResources.PP_PUBLISH_OUTLINEOVERVIEW;
                        break;
                    case PpPrintOutputType.ppPrintOutputNotesPages:
                        this.comboBoxPublishWhat.SelectedItem = LocalizableResources.PP_PUBLISH_NOTESPAGES;
                        break;
                    case PpPrintOutputType.ppPrintOutputBuildSlides:
                        this.comboBoxPublishWhat.SelectedItem = LocalizableResources.PP_PUBLISH_SLIDES;
                        break;
                    case PpPrintOutputType.ppPrintOutputOneSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 1;
                        break;
                    case PpPrintOutputType.ppPrintOutputTwoSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 2;
                        break;
                    case PpPrintOutputType.ppPrintOutputThreeSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 3;
                        break;
                    case PpPrintOutputType.ppPrintOutputFourSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 4;
                        break;
                    case PpPrintOutputType.ppPrintOutputSixSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 6;
                        break;
                    case PpPrintOutputType.ppPrintOutputNineSlideHandouts:
                        this.comboBoxPublishWhat.Text = LocalizableResources.PP_PUBLISH_HANDOUTS;
                        this.comboBoxSlidesPerPage.SelectedItem = 9;
                        break;
                }

                checkBoxDocumentProperties.Checked = m_exportParameters.IncludeDocProperties;
                // When DocStructureTags is false, the checkbox keeps its designer state and is not
                // unchecked here.
                if (m_exportParameters.DocStructureTags == true)
                {
                    checkBoxDocumentStructureTags.Enabled = true;
                    checkBoxDocumentStructureTags.Checked = true;
                }

                // The format only decides which group box is visible and which format-specific
                // boxes get checked. Checking checkBoxISO raises its handler, which locks the
                // document-properties and bitmap-text boxes on. Any other format leaves both
                // groups as designed.
                switch (m_exportParameters.ExportFormat)
                {
                    case PpFixedFormatType.ppFixedFormatTypePDF:
                        groupBoxPDF.Visible = true;
                        groupBoxXPS.Visible = false;
                        if (m_exportParameters.UseISO19005_1)
                            checkBoxISO.Checked = true;
                        if (m_exportParameters.BitmapMissingFonts)
                            checkBoxBitmapText.Checked = true;
                        break;
                    case PpFixedFormatType.ppFixedFormatTypeXPS:
                        groupBoxPDF.Visible = false;
                        groupBoxXPS.Visible = true; 
                        // The preserve box is enabled and checked only when KeepIRM is true.
                        if (m_exportParameters.KeepIRM)
                        {
                            checkBoxPreserve.Enabled=true;
                            checkBoxPreserve.Checked=true;
                        }
                        break;
                }

            }
            catch
            {
                // A bare throw keeps the original stack trace, so any failure while populating the
                // form reaches whoever raised the Load event.
                throw;
            }
        }
        /// <summary>
        /// While ISO is checked, both dependent boxes are forced on and disabled so the user cannot
        /// clear them. Unchecking ISO only re-enables them, so they stay checked until the user
        /// changes them.
        /// </summary>
        private void checkBoxISO_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxISO.Checked)
            {
                checkBoxDocumentProperties.Checked = true;
                checkBoxDocumentProperties.Enabled = false;
                checkBoxBitmapText.Checked = true;
                checkBoxBitmapText.Enabled = false;
            }
            else
            {
                checkBoxDocumentProperties.Enabled = true;
                checkBoxBitmapText.Enabled = true;
            }
        }
        private void comboBoxPublishWhat_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // The cast string is compared with ==, which tests string value equality against the
            // localized handouts text.
            if ((string)(this.comboBoxPublishWhat.SelectedItem) == LocalizableResources.PP_PUBLISH_HANDOUTS)
            {
                this.label2.Enabled = true;
                this.comboBoxSlidesPerPage.Enabled = true;
                this.label5.Enabled = true;
                this.radioButtonHorizontal.Enabled = true;
                this.radioButtonVertical.Enabled = true;

                // Each time the handouts entry is selected, the orientation radios are reset from
                // the stored HandoutOrder. An earlier unsaved radio choice is therefore dropped.
                if (m_exportParameters.HandoutOrder == PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst)
                {
                    this.radioButtonHorizontal.Checked = true; 
                }
                else
                {
                    this.radioButtonVertical.Checked = true;
                }
            }
            else
            {
                this.label2.Enabled = false;
                this.comboBoxSlidesPerPage.Enabled = false;
                this.label5.Enabled = false;
                this.radioButtonHorizontal.Enabled = false;
                this.radioButtonVertical.Enabled = false;
            }

        }
        private void comboBoxSlidesPerPage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // int.Parse reads the displayed text. Text that is not a number throws
            // FormatException, and a number outside the six cases leaves OutputType unchanged.
            switch(int.Parse(comboBoxSlidesPerPage.Text))
            {
                case 1:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputOneSlideHandouts;
                    break;
                case 2:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputTwoSlideHandouts;
                    break;
                case 3:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputThreeSlideHandouts;
                    break;
                case 4:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputFourSlideHandouts;
                    break;
                case 6:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputSixSlideHandouts;
                    break;
                case 9:
                    m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputNineSlideHandouts;
                    break;
            }
            return;
        }
        /// <summary>
        /// Copies the controls into m_exportParameters. The radio buttons are tested in a fixed
        /// order, and if none is checked, RangeType keeps its previous value.
        /// </summary>
        private void updateParams()
        {
            m_exportParameters.FrameSlides = (checkBoxFrame.Checked) ? MsoTriState.msoTrue : MsoTriState.msoFalse;

            m_exportParameters.PrintHiddenSlides = (checkBoxHidden.Checked) ? MsoTriState.msoTrue : MsoTriState.msoFalse;

            if (radioButtonAll.Checked == true)
            {
                m_exportParameters.RangeType = PpPrintRangeType.ppPrintAll;
            }
            else if (radioButtonCurrent.Checked == true)
            {
                m_exportParameters.RangeType = PpPrintRangeType.ppPrintCurrent;
            }
            else if (radioButtonSelection.Checked == true)
            {
                m_exportParameters.RangeType = PpPrintRangeType.ppPrintSelection;
            }
            else if (radioButtonPages.Checked == true)
            {
                m_exportParameters.RangeType = PpPrintRangeType.ppPrintSlideRange;
            }
            else if (radioButtonCustom.Checked == true)
            {            
                m_exportParameters.RangeType = PpPrintRangeType.ppPrintNamedSlideShow;
                // SlideShowName is written only for a custom show, so other range types keep
                // whatever name was stored before.
                m_exportParameters.SlideShowName = this.comboBoxCustom.Text;
            }

            // string.Compare returns 0 only on an exact, case-sensitive match with the localized
            // entry text.
            if (string.Compare(this.comboBoxPublishWhat.Text, LocalizableResources.PP_PUBLISH_SLIDES) == 0)
            {
                m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputSlides;
            }
            else if (string.Compare(this.comboBoxPublishWhat.Text, LocalizableResources.PP_PUBLISH_OUTLINEOVERVIEW) == 0)
            {
                m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputOutline;
            }
            else if (string.Compare(this.comboBoxPublishWhat.Text, LocalizableResources.PP_PUBLISH_NOTESPAGES) == 0)
            {
                m_exportParameters.OutputType = PpPrintOutputType.ppPrintOutputNotesPages;
            }
            else if (string.Compare(this.comboBoxPublishWhat.Text, LocalizableResources.PP_PUBLISH_HANDOUTS) == 0)
            {
                // The handouts branch sets only HandoutOrder. OutputType keeps the value last
                // written by the slides-per-page handler or loaded earlier. For example, handouts
                // with 6 per page has already stored ppPrintOutputSixSlideHandouts.
                if(radioButtonHorizontal.Checked)
                {
                    m_exportParameters.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst;
                }
                else
                {
                    m_exportParameters.HandoutOrder = PpPrintHandoutOrder.ppPrintHandoutVerticalFirst;
                }
            }

            
            // These five values are copied whatever the enabled state of each box and whichever
            // format group is visible.
            m_exportParameters.IncludeDocProperties=checkBoxDocumentProperties.Checked;
            m_exportParameters.DocStructureTags=checkBoxDocumentStructureTags.Checked;
            m_exportParameters.KeepIRM=checkBoxPreserve.Checked;
            m_exportParameters.UseISO19005_1=checkBoxISO.Checked;
            m_exportParameters.BitmapMissingFonts = checkBoxBitmapText.Checked;
            
        }
        #endregion                                           


        /// <summary>
        /// updateParams must run before Persist so that the stored values match the controls. Even
        /// without OnOk, the parameters object may already hold an OutputType changed by the
        /// slides-per-page handler.
        /// </summary>
        public void OnOk()
        {
            updateParams();

            this.m_exportParameters.Persist();
        }
    }
}
