/*
 * Collects options for saving a document as a fixed-format export through a modal dialog and
 * returns the chosen export parameters to the caller. SaveAsFixedFormatDlg is itself the options
 * object: Show passes this instance into the form as both document options and common options. The
 * form reads its starting values from it and, on OK, writes the user's disposition and relate
 * choice back into it. The export options control comes from the patcher for the stored
 * application, so Application should be set before Show. When the user cancels, the stored export
 * parameters keep their previous value, which is null at first.
 */
using System;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Common.Properties;
using iwForms;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwAddinExtension.Properties;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using Com.daldaTia.IWAddinInterfaces;
using System.Diagnostics.CodeAnalysis;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// Dialog front end that holds the document fields and export choices. Each call to Show
    /// creates, displays and disposes a fresh form.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SaveAsFixedFormatDlg : ISaveAsOptionsDlg, ISaveAsDocumentOptions, ICommonOptions
    {
        /// <summary>
        /// Both flags are copied onto the form in Show before it is displayed, and each one
        /// disables the matching radio button when the form loads.
        /// </summary>
        public bool EnableNewVersion { get; set; }
        public bool EnableNewDocument { get; set; }
        /// <summary>
        /// Write-only; the value becomes the form's caption.
        /// </summary>
        public string Title {
            set { _strTitle = value; }
        }

        /// <summary>
        /// Asks the patcher for an export options control that matches the stored application
        /// object; Show calls this once per display and embeds the result in the form.
        /// </summary>
        public IExportOptionsControl GetOptionsControl()
        {
            return BaseOfficeAppPatcher.GetExportOptionsControl(_application);
        }
        // To bring up Save As fixed format dialog box
        public void Show(long hParentWindow)
        {
            // One instance serves as both inputs. This local is typed as ISaveAsDocumentOptions so
            // the cancel branch below writes SaveAsOption through that interface.
            ISaveAsDocumentOptions _saveAsDocOptions = this;
            var saveAsFixedFormatInput = new SaveAsFixedFormatInput(this, _saveAsDocOptions);
            // CreateInstance is a settable factory that may return a plugin form instead of the
            // built-in one, so only the interface is used here.
            IfSaveAsFixedFormatDocumentForm saveAsFixedFormForm =
                SaveAsFixedFormatDocumentForm.CreateInstance(_strTitle, saveAsFixedFormatInput);
            saveAsFixedFormForm.EnableNewDocument = EnableNewDocument;
            saveAsFixedFormForm.EnableNewVersion = EnableNewVersion;
            // The control must be attached before ShowForm, because the form's Load handler
            // positions it and reads its initial parameters.
            IExportOptionsControl _exportOptionsControl = GetOptionsControl();

            saveAsFixedFormForm.ExportOptionsCntrl = _exportOptionsControl;

            // Passes on the document set on this dialog so the control knows what it exports.
            _exportOptionsControl.ActiveDocument = ActiveDocument;
            
            if (saveAsFixedFormForm.ShowForm() == System.Windows.Forms.DialogResult.OK)
            {
                // Only an OK result replaces the stored parameters. They then carry the
                // disposition, relate flag, open-after-export and optimization set by the form's
                // OK handler.
                _retExportParams = saveAsFixedFormForm.ExportParams;

                ViewDocumentAfterPublish = _retExportParams.OpenAfterExport;
                // Check if optimize standard or min size
                OptimizeFor = OptimizeFor.ForStandard;
                // Any value other than ForMinimumSize ends up as ForStandard here.
                if (_retExportParams.ExportOptimizeFor == OptimizeFor.ForMinimumSize)
                {
                    OptimizeFor = OptimizeFor.ForMinimumSize;
                }
            }
            else
            {
                // Cancel leaves the stored export parameters unchanged and marks the disposition
                // so callers can tell.
                _saveAsDocOptions.SaveAsOption = SaveAsDispositionDialogSelection.Canceled;
            }
            // The form is disposed on both paths, so every Show builds a new one.
            saveAsFixedFormForm.DisposeForm();
        }

        /// <summary>
        /// Returns null until Show has ended with OK or SetExportParameters has been called.
        /// </summary>
        public IExportAsFixedFormatParams GetExportParameters()
        {
            return _retExportParams;
        }

        /// <summary>
        /// Replaces the stored parameters and returns the same reference.
        /// </summary>
        public IExportAsFixedFormatParams SetExportParameters(IExportAsFixedFormatParams exportParams)
        {
            _retExportParams = exportParams;
            return _retExportParams;
        }

        public object ActiveDocument { get; set; }
        public object Application { set { _application = value; } }

        /// <summary>
        /// Writes into the stored parameters, so Show must have ended with OK, or
        /// SetExportParameters must have been called, before this; otherwise the field is null.
        /// </summary>
        public void SetOpenAfterExport(bool openAfterExport)
        {
            _retExportParams.OpenAfterExport = openAfterExport;
        }

        /// <summary>
        /// Database, Number, Version and Description are read by the form's Load handler into its
        /// text boxes; the form does not write them back.
        /// </summary>
        public string Database { get; set; }
        public string Number { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Seeds the form's choice between new document and new version, and receives the result:
        /// NewDocument, NewVersion or Canceled.
        /// </summary>
        public SaveAsDispositionDialogSelection SaveAsOption { get { return _enSaveAsDisposition; } set { _enSaveAsDisposition = value; } }
        public bool Relate { get { return _bRelate; } set { _bRelate = value; } }
        public bool ViewDocumentAfterPublish { get { return _bViewDocumentAfterPublish; } set { _bViewDocumentAfterPublish = value; } }
        public OptimizeFor OptimizeFor { get { return _enOptimizeForExport; } set { _enOptimizeForExport = value; } }

        // Private members
        private IExportAsFixedFormatParams _retExportParams = null;
        private object _application;
        private string _strTitle;
        private bool _bViewDocumentAfterPublish;
        private SaveAsDispositionDialogSelection _enSaveAsDisposition;
        private bool _bRelate;
        private OptimizeFor _enOptimizeForExport;
    }
    /// <summary>
    /// Built-in form used when no plugin form is loaded. It hosts the supplied export options
    /// control and turns its radio buttons and check boxes into export parameters and document
    /// options.
    /// </summary>
    public class SaveAsFixedFormatDocumentForm : LocalizableSaveAsFixedFormatDocumentForm, IfSaveAsFixedFormatDocumentForm
    {
        public bool EnableNewVersion { get; set; } = true;
        public bool EnableNewDocument { get; set; } = true;

        /// <summary>
        /// Only stores the inputs and wires handlers; the controls are filled in the Load handler,
        /// by which time the caller has set ExportOptionsCntrl.
        /// </summary>
        public SaveAsFixedFormatDocumentForm(string strTitle, SaveAsFixedFormatInput inSaveAsFixedFormatInput)
        {
            FormTitle = strTitle;
            DocOptions = inSaveAsFixedFormatInput.SaveAsDocumentOptions;
            CommonExportOptions = inSaveAsFixedFormatInput.CommonOption;

            // Add help provider
            ReadRegCustom regServer = new ReadRegCustom();
            // The install root and file name are joined with no separator added. Keyword 5 is
            // later used as the topic id in OnHelp.
            string helpDir = regServer.InstallRootPath + "iMan02K.chm";
            helpSaveAsPDFProvider.HelpNamespace = helpDir;
            helpSaveAsPDFProvider.SetHelpKeyword(this, "5");

            radioBtnNewDocument.CheckedChanged += new System.EventHandler(this.radioBtnNewDocument_CheckedChanged);
            btnnOk.Click += new System.EventHandler(this.OnOk);
            btnCancel.Click += new System.EventHandler(this.OnCancel);
            btnHelp.Click += new System.EventHandler(this.OnHelp);
            this.Load += new System.EventHandler(this.SaveAsPortableDocForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.onFormClose);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
        }

        public IExportOptionsControl ExportOptionsCntrl { get; set; }

        public ISaveAsDocumentOptions DocOptions { get; set; }
        public ICommonOptions CommonExportOptions { get; set; }

        public IExportAsFixedFormatParams ExportParams { get; private set; }

        /// <summary>
        /// Lays the options control over the placeholder panel's bounds, takes its initial
        /// parameters, shows it in this form and sends the placeholder behind it.
        /// </summary>
        private void InitializeExportOptions()
        {
            ExportOptionsCntrl.Location = panelExportOptions.Location;
            ExportOptionsCntrl.Width = panelExportOptions.Width;
            ExportOptionsCntrl.Height = panelExportOptions.Height;

            // ExportParams refers to the control's parameters from load onward; OnOk replaces it.
            ExportParams = ExportOptionsCntrl.ExportFixedParams;
            ExportOptionsCntrl.Show(this);
            panelExportOptions.SendToBack();
        }

        /// <summary>
        /// Null gives null. An Icon is redrawn at the system small icon size and converted.
        /// Anything else is cast to Bitmap, which throws InvalidCastException for other types, and
        /// made transparent in place, so the caller's own bitmap is changed and returned.
        /// </summary>
        public static System.Drawing.Bitmap GetBitmapFromResource(object Image)
        {
            System.Drawing.Bitmap result = null;

            if (Image != null)
            {
                if (Image is System.Drawing.Icon)
                {
                    result = new System.Drawing.Icon((Image as System.Drawing.Icon), System.Windows.Forms.SystemInformation.SmallIconSize).ToBitmap();
                }
                else
                {
                    System.Drawing.Bitmap converted = (System.Drawing.Bitmap)Image;
                    converted.MakeTransparent();
                    result = converted;
                }
            }

            return result;
        }

        private void onFormClosing(object sender, EventArgs e)
        {
            // Saves size and location under FormName so RestoreFormLocation can use them on the
            // next load.
            FormUtils.StoreFormSizeAndLocation(FormName, this);
        }
        private void onFormClose(object sender, EventArgs e)
        {
            try
            {
                // Removing a handler that was never added does nothing, and any exception raised
                // while detaching is ignored so closing completes.
                radioBtnNewDocument.CheckedChanged -= new System.EventHandler(this.radioBtnNewDocument_CheckedChanged);
                btnnOk.Click -= new System.EventHandler(this.OnOk);
                btnCancel.Click -= new System.EventHandler(this.OnCancel);
                btnHelp.Click -= new System.EventHandler(this.OnHelp);
                this.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(this.onFormClose);
                this.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
                this.Load -= new System.EventHandler(this.SaveAsPortableDocForm_Load);
                this.Closed -= new System.EventHandler(this.onFormClose);
                this.Closing -= new System.ComponentModel.CancelEventHandler(this.onFormClosing);
            }
            catch (Exception)
            {
            }
        }
        private void RestoreFormLocation()
        {
            // When the lookup for FormName succeeds, the form is centered on screen; otherwise its
            // placement is left as it is.
            if (FormUtils.GetPreferredFormSizeAndLocation(FormName, this, out var clientsize))
            {
                FormUtils.CenterFormOnScreen(this);
            }
        }
        private void SaveAsPortableDocForm_Load(object sender, EventArgs e)
        {
            // Runs when the form is shown. It sets the caption, embeds the options control and
            // copies the document fields, then sets the radio buttons, optimize choice, focus,
            // images and placement.
            this.Text = FormTitle;
            InitializeExportOptions();

            // The first label's accessible name joins all four captions with their values, so a
            // screen reader reads the whole set in one string.
            label1.AccessibleName = $"{label1.Text} {DocOptions.Database},{label2.Text}{DocOptions.Number}," +
                                    $"{label3.Text}{DocOptions.Version},{label4.Text}{DocOptions.Description}";
            label1.IsAccessible = true;
            textBoxDatabase.Text = DocOptions.Database;
            textBoxDescription.Text = DocOptions.Description;
            textBoxNumber.Text = DocOptions.Number;
            textBoxVersion.Text = DocOptions.Version;
            chkBxViewDocAfterPublish.Checked = CommonExportOptions.ViewDocumentAfterPublish;

            // Relate only applies to a new document, so it is disabled together with that option.
            if (!EnableNewDocument)
            {
                radioBtnNewDocument.Enabled = false;
                checkBoxRelate.Enabled = false;
            }

            if (!EnableNewVersion)
            {
                radioBtnNewVersion.Enabled = false;
                // With both options disabled the relate box is hidden; with only new version
                // disabled it stays visible.
                checkBoxRelate.Visible = EnableNewDocument;
            }

            // A NewDocument request checks new document only if that option is enabled, and
            // otherwise leaves neither radio checked. Any other value prefers new version and
            // falls back to new document. Choosing new document also enables and checks relate.
            if (DocOptions.SaveAsOption == SaveAsDispositionDialogSelection.NewDocument)
            {
                if (EnableNewDocument)
                {
                    radioBtnNewDocument.Checked = true;
                    checkBoxRelate.Enabled = true;
                    checkBoxRelate.Checked = true;
                }
            }
            else
            {
                if (EnableNewVersion)
                {
                    radioBtnNewVersion.Checked = true;
                }
                else if(EnableNewDocument)
                {
                    radioBtnNewDocument.Checked = true;
                    checkBoxRelate.Enabled = true;
                    checkBoxRelate.Checked = true;
                }
            }

            // Set the basic options
            if (CommonExportOptions.OptimizeFor == OptimizeFor.ForMinimumSize)
            {
                radioBtnMinimumSize.Checked = true;
            }
            else if (CommonExportOptions.OptimizeFor == OptimizeFor.ForStandard)
            {
                radioBtnStandard.Checked = true;
            }

            // Focus goes to the first UserControl among the form's direct children, if there is
            // one, such as an embedded options control.
            foreach (System.Windows.Forms.Control f in this.Controls)
            {
                if (f is System.Windows.Forms.UserControl)
                {
                    this.ActiveControl = f;
                    break;
                }
            }
            ShowIcon = false;

            System.Drawing.Bitmap img;
            // Both images pass through GetBitmapFromResource, which changes bitmap resources in
            // place.
            img = GetBitmapFromResource(Resources.impnewver);
            radioBtnNewVersion.Image = img;

            img = GetBitmapFromResource(Resources.import);
            radioBtnNewDocument.Image = img;

            // Placement is restored last, after the contents are in place.
            RestoreFormLocation();
        }
        private string FormTitle { get; set; } = null;

        private void OnOk(object sender, EventArgs e)
        {
            // Take care of the OK button event generically
            ExportOptionsCntrl.OnOk();

            // The control's OnOk runs first so its parameters are complete before they are read
            // and then overwritten with this form's own choices.
            ExportParams = ExportOptionsCntrl.ExportFixedParams;
            ExportParams.OpenAfterExport = chkBxViewDocAfterPublish.Checked;

            // New document maps to the new document-version disposition; anything else, including
            // new version, maps to new version.
            ExportParams.SaveDisposition = (radioBtnNewDocument.Checked) ?
                IWEnumSaveDisposition.IW_SAVE_AS_FILE_TO_NEW_DOCVERSION :
                IWEnumSaveDisposition.IW_SAVE_AS_FILE_TO_NEW_VERSION;

            ExportParams.RelateToFixedFormatDocument = (checkBoxRelate.Checked);

            // Minimum size is used unless the standard radio is checked.
            if (radioBtnStandard.Checked)
            {
                ExportParams.ExportOptimizeFor = OptimizeFor.ForStandard;
            }
            else
            {
                ExportParams.ExportOptimizeFor = OptimizeFor.ForMinimumSize;
            }

            // Update the common options
            if (DocOptions != null)
            {
                // Wrap to doc options here
                if (radioBtnNewDocument.Checked)
                {
                    // If neither radio is checked, SaveAsOption keeps the value it had when the
                    // form opened.
                    DocOptions.SaveAsOption = SaveAsDispositionDialogSelection.NewDocument;
                    // Relate follows the state of the box.
                    DocOptions.Relate = checkBoxRelate.Checked;
                }
                else if (radioBtnNewVersion.Checked)
                {
                    DocOptions.SaveAsOption = SaveAsDispositionDialogSelection.NewVersion;
                }
            }

            // Setting DialogResult on a modal form closes it, and ShowForm returns OK to Show,
            // which then reads ExportParams.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void OnCancel(object sender, EventArgs e)
        {
            // Marks the choice as cancelled before closing. Close on a modal dialog makes
            // ShowDialog return Cancel, so Show takes its cancel branch.
            DocOptions.SaveAsOption = SaveAsDispositionDialogSelection.Canceled;
            Close();
        }

        private void OnHelp(object sender, EventArgs e)
        {
            // Opens the help file set in the constructor at the topic id stored as this form's
            // keyword.
            System.Windows.Forms.Help.ShowHelp(this, helpSaveAsPDFProvider.HelpNamespace,
                System.Windows.Forms.HelpNavigator.TopicId,
                helpSaveAsPDFProvider.GetHelpKeyword(this));
        }

        private void radioBtnNewDocument_CheckedChanged(object sender, EventArgs e)
        {
            // Relate is usable only while new document is selected.
            checkBoxRelate.Enabled = radioBtnNewDocument.Checked;
        }

        /// <summary>
        /// Modal display with no owner; this is the overload Show uses.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowForm()
        {
            return base.ShowDialog();
        }

        public System.Windows.Forms.DialogResult ShowForm(System.Windows.Forms.IWin32Window owner)
        {
            return base.ShowDialog(owner);
        }

        public void CloseForm()
        {
            base.Close();
        }

        /// <summary>
        /// Show calls this after the dialog returns, so the instance is not shown again.
        /// </summary>
        public void DisposeForm()
        {
            base.Dispose();
        }

        /// <summary>
        /// Key under which size and location are saved and restored.
        /// </summary>
        private static string FormName = "SaveAsFixedFormatDocumentForm";

        /// <summary>
        /// Settable factory. The default passes the title and input to WUIPluginLoader as
        /// constructor arguments and builds the built-in form when the loader returns null.
        /// </summary>
        public static Func<string, SaveAsFixedFormatInput, IfSaveAsFixedFormatDocumentForm> CreateInstance { get; set; } =
           (string Title, SaveAsFixedFormatInput SaveAsFixedInput) =>
           {
               var saveAsFixedFormatDocForm =
                   WUIPluginLoader.Load<IfSaveAsFixedFormatDocumentForm>(new object[] { Title, SaveAsFixedInput });

               return saveAsFixedFormatDocForm ?? new SaveAsFixedFormatDocumentForm(Title, SaveAsFixedInput);
           };

    }
}
