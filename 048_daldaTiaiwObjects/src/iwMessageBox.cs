using daldaTia.IWInterfaces;
using daldaTia.Utilities;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.Remoting;
using System.Windows.Forms;


namespace daldaTia.iwObjects
{
    [ExcludeFromCodeCoverage]
    public class iwMessageBox : Form, IfiwMessageBoxEx
    {
        #region private members 
        private System.ComponentModel.IContainer components;
		private CustomLabel lblMessage;
        private System.Windows.Forms.Button bttnOk;
        private System.Windows.Forms.Button bttnNo;
        private System.Windows.Forms.Button bttnCancel;
		private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelButtons;
        private CheckBox checkBox1;
        private Panel panelCheckbox;

        private const int MAX_TEXT_LENGTH = 5000;
        private const int MESSAGE_BOX_MARGIN = 10;
        #endregion

        #region private declarations

        /// <summary>
        /// The components container is disposed only on an explicit dispose, never from a
        /// finalizer.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(iwMessageBox));
            this.lblMessage = new daldaTia.iwObjects.CustomLabel();
            this.bttnOk = new System.Windows.Forms.Button();
            this.bttnNo = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.panelCheckbox = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelButtons.SuspendLayout();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.panelCheckbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.UseMnemonic = false;
            this.lblMessage.IsAccessible = true;
            this.lblMessage.AutoTabbing = true;
            // 
            // bttnOk
            // 
            resources.ApplyResources(this.bttnOk, "bttnOk");
            this.bttnOk.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.bttnOk.Name = "bttnOk";
            // 
            // bttnNo
            // 
            resources.ApplyResources(this.bttnNo, "bttnNo");
            this.bttnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.bttnNo.Name = "bttnNo";
            // 
            // bttnCancel
            // 
            resources.ApplyResources(this.bttnCancel, "bttnCancel");
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Name = "bttnCancel";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.panelButtons.Controls.Add(this.flowLayoutPanelButtons);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // flowLayoutPanelButtons
            // 
            this.flowLayoutPanelButtons.Controls.Add(this.bttnCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.bttnNo);
            this.flowLayoutPanelButtons.Controls.Add(this.bttnOk);
            resources.ApplyResources(this.flowLayoutPanelButtons, "flowLayoutPanelButtons");
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            // 
            // checkBox1
            // 
            resources.ApplyResources(this.checkBox1, "checkBox1");
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // panelCheckbox
            // 
            this.panelCheckbox.Controls.Add(this.checkBox1);
            resources.ApplyResources(this.panelCheckbox, "panelCheckbox");
            this.panelCheckbox.Name = "panelCheckbox";
            // 
            // iwMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.Controls.Add(this.panelCheckbox);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "iwMessageBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.iwMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelButtons.ResumeLayout(false);
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.flowLayoutPanelButtons.PerformLayout();
            this.panelCheckbox.ResumeLayout(false);
            this.panelCheckbox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors .. Destructors

        /// <summary>
        /// Prevents a default instance of the <see cref="iwMessageBox"/> class from being created.
        /// </summary>
        /// <param name="description">The text.</param>
        /// <param name="checkboxText">Flag to show/hide check box</param>
        private iwMessageBox( string description, string checkboxText = null )
        {
            // This must come first, because the label and checkbox it creates are used right
            // after.
            InitializeComponent();

            //
            // MAX_TEXT_LENGTH - Message text length set as 5000 by default
            // Message text length more than 5000, it will truncated
            //
            if (!string.IsNullOrEmpty(description) && description.Length > MAX_TEXT_LENGTH)
            {
                lblMessage.Text = description.Substring(0, MAX_TEXT_LENGTH);
            }
            else
            {
                lblMessage.Text = description;
            }

            // A null or empty checkboxText hides the checkbox and its panel through the setter.
            CheckboxText = checkboxText;
        }
        #endregion

        #region Workarien
        /// <summary>
        /// Gets or sets the text displayed in the first button.
        /// </summary>
        /// <returns>
        /// The text that appears on the first button of a message box. The default value is an empty string ("").
        /// </returns>
        public string Button1Text
        {
            get
            {
                return string.Empty;
            }
            set
            {
                this.bttnOk.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the second button.
        /// </summary>
        /// <returns>
        /// The text that appears on the second button of a message box. The default value is an empty string ("").
        /// </returns>
        public string Button2Text
        {
            get
            {
                return string.Empty;
            }
            set
            {
                this.bttnNo.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in the third button.
        /// </summary>
        /// <returns>
        /// The text that appears on the third button of a message box. The default value is an empty string ("").
        /// </returns>
        public string Button3Text
        {
            get
            {
                return string.Empty;
            }
            set
            {
                this.bttnCancel.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets to show/hide button 1
        /// </summary>
        public bool Button1Visible
        {
            get
            {
                return false;
            }
            set
            {
                this.bttnOk.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets to show/hide button 2
        /// </summary>
        public bool Button2Visible
        {
            get
            {
                return false;
            }
            set
            {
                this.bttnNo.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets to show/hide button 3
        /// </summary>
        public bool Button3Visible
        {
            get
            {
                return false;
            }

            set
            {
                this.bttnCancel.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets caption of the MsgBox
        /// </summary>
        public string Caption
        {
            get
            {
                return string.Empty;
            }
            set
            {
                this.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets to show/hide check box
        /// </summary>
        public bool CheckboxVisible
        {
            get
            {
                return false;
            }
            set
            {
                checkBox1.Visible = value;
                // The Load handler reads the panel's visibility to decide whether to remove its
                // height from the form.
                panelCheckbox.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets check box text
        /// </summary>
        public string CheckboxText
        {
            get
            {
                return string.Empty;
            }
            set
            {
                checkBox1.Text = value;

                //
                // Set Checkbox name for accessibility
                //
                checkBox1.AccessibleName = checkBox1.Text;
                // Visibility always follows the text, so any CheckboxVisible value set before this
                // assignment is overwritten.
                CheckboxVisible = !string.IsNullOrEmpty(checkBox1.Text);
            }
        }

        /// <summary>
        /// Gets or sets to set/unset checkbox
        /// </summary>
        public bool CheckboxChecked
        {
            get
            {
                // Unlike the other getters this reads the live control, so callers can read the
                // choice after the modal call returns.
                return checkBox1.Checked;
            }
            set
            {
                checkBox1.Checked = value;
            }
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <returns>
        /// One of the iwMessageBoxButtons values.
        /// </returns>
        public DialogResult ShowForm(string text, string caption)
        {
            // Overloads without a default button ask for Button3, the Cancel/Ignore button, which
            // only takes effect when that button is visible.
            return InternalShowForm(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the iwMessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <returns>
        /// One of the iwMessageBoxButtons values.
        /// </returns>
        public DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons)
        {
            return InternalShowForm(null, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>
        /// One of the iwMessageBoxButtons values.
        /// </returns>
        public DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return InternalShowForm(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="owner">An implementation of System.Windows.Forms.IWin32Window that will own the modal dialog box.</param>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the iwMessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>
        /// One of the iwMessageBoxButtons values.
        /// </returns>
        public DialogResult ShowForm(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return InternalShowForm(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the  System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the  System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">One of the System.Windows.Forms.MessageBoxDefaultButton values that specifies the default button for the message box.</param>
        /// <returns>
        /// One of the iwMessageBoxButtons values.
        /// </returns>
        public DialogResult ShowForm(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return InternalShowForm(null, text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the  System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the  System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">One of the System.Windows.Forms.MessageBoxDefaultButton values that specifies the default button for the message box.</param>
        /// <returns></returns>
        private DialogResult InternalShowForm(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            //
            // Title bar of the message box
            //
            this.Text = caption;

            //
            // MAX_TEXT_LENGTH - Message text length set as 5000 by default
            // Message text length more than 5000, it will truncated
            //
            if (!string.IsNullOrEmpty(text) && text.Length > MAX_TEXT_LENGTH)
            {
                this.lblMessage.Text = text.Substring(0, MAX_TEXT_LENGTH);
            }
            else
            {
                this.lblMessage.Text = text;
            }

            //
            // Buttons shown
            //
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                    {
                        Button1Visible = true;
                        Button2Visible = true;
                        Button3Visible = false;

                        //
                        // Shows Buttons according to the MessageBoxButtons given (for only those buttons given)
                        // DialogResult values for VNC box buttons
                        // Set Yes dialog result from Button1
                        // Set No dialog result from Button2
                        // Set Cancel dialog result from Button3
                        //
                        this.Button1Text = Common.Properties.LocalizableResources.IDS_YES;
                        this.Button2Text = Common.Properties.LocalizableResources.IDS_NO;
                        this.Button3Text = Common.Properties.LocalizableResources.IDS_CANCEL;

                        // The results are assigned on every call in this branch, so values left
                        // over from an earlier mode on the same instance do not carry over.
                        this.bttnOk.DialogResult = DialogResult.Yes;
                        this.bttnNo.DialogResult = DialogResult.No;
                        this.bttnCancel.DialogResult = DialogResult.Cancel;
                    }
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        Button1Visible = true;
                        Button2Visible = true;
                        Button3Visible = true;

                        //
                        // Shows Buttons according to the MessageBoxButtons given (for only those buttons given)
                        // DialogResult values for VNC box buttons
                        // Set Abort dialog result from Button1
                        // Set Retry dialog result from Button2
                        // Set Ignore dialog result from Button3
                        //
                        this.Button1Text = Common.Properties.LocalizableResources.IDS_ABORT;
                        this.Button2Text = Common.Properties.LocalizableResources.IDS_RETRY;
                        this.Button3Text = Common.Properties.LocalizableResources.IDS_IGNORE;

                        // The button fields keep their Ok/No/Cancel names but return Abort, Retry
                        // and Ignore in this mode.
                        this.bttnOk.DialogResult = DialogResult.Abort;
                        this.bttnNo.DialogResult = DialogResult.Retry;
                        this.bttnCancel.DialogResult = DialogResult.Ignore;

                        /* If this message box is of the type Abort,Retry and Ignore, then  
                         * hide the control box since the close button will not work anyways
                         * This also frees the user from hiting the close button explicitly.
                         */
                        this.ControlBox = false;
                    }
                    break;
                case MessageBoxButtons.OKCancel:
                    {
                        // The second button stays hidden, so its No result can only come from a
                        // caller who makes it visible again.
                        Button1Visible = true;
                        Button2Visible = false;
                        Button3Visible = true;

                        //
                        // Shows Buttons according to the MessageBoxButtons given (for only those buttons given)
                        // DialogResult values for VNC box buttons
                        // Set OK dialog result from Button1
                        // Set No dialog result from Button2
                        // Set Cancel dialog result from Button3
                        //
                        this.Button1Text = Common.Properties.LocalizableResources.IDS_OK;
                        this.Button2Text = "";
                        this.Button3Text = Common.Properties.LocalizableResources.IDS_CANCEL;

                        this.bttnOk.DialogResult = DialogResult.OK;
                        this.bttnNo.DialogResult = DialogResult.No;
                        this.bttnCancel.DialogResult = DialogResult.Cancel;
                    }
                    break;
                case MessageBoxButtons.OK:
                    {
                        Button1Visible = true;
                        Button2Visible = false;
                        Button3Visible = false;

                        //
                        // Shows Buttons according to the MessageBoxButtons given (for only those buttons given)
                        // DialogResult values for VNC box buttons
                        // Set OK dialog result from Button1
                        // Set No dialog result from Button2
                        // Set Cancel dialog result from Button3
                        //
                        this.Button1Text = Common.Properties.LocalizableResources.IDS_OK;
                        this.Button2Text = "";
                        this.Button3Text = Common.Properties.LocalizableResources.IDS_CANCEL;

                        this.bttnOk.DialogResult = DialogResult.OK;
                        this.bttnNo.DialogResult = DialogResult.No;
                        this.bttnCancel.DialogResult = DialogResult.Cancel;
                    }
                    break;
                // This branch does not assign DialogResult values, so the buttons keep whatever
                // they already hold. On a fresh instance that is Yes, No and Cancel from
                // InitializeComponent.
                default:
                    {
                        //
                        // For any other message buttons value, show yes,no,cancel buttons by default
                        //
                        Button1Visible = true;
                        Button2Visible = true;
                        Button3Visible = true;

                        //
                        // Shows Buttons according to the MessageBoxButtons given (for only those buttons given)
                        // DialogResult values for VNC box buttons
                        // Set Yes dialog result from Button1
                        // Set No dialog result from Button2
                        // Set Cancel dialog result from Button3
                        //
                        this.Button1Text = Common.Properties.LocalizableResources.IDS_YES;
                        this.Button2Text = Common.Properties.LocalizableResources.IDS_NO;
                        this.Button3Text = Common.Properties.LocalizableResources.IDS_CANCEL;
                    }
                    break;
            }

            //
            // Picture box shows the Icon parameter of the messagebox
            //
            switch (icon)
            {
                // In the MessageBoxIcon enum, Error and Stop share Hand's value, Information
                // shares Asterisk's and Warning shares Exclamation's, so these cases cover them
                // too. Any other icon leaves the image unset for the Load handler.
                case MessageBoxIcon.Hand:
                    //
                    // Shows the error icon
                    //
                    pictureBox1.Image = new Icon(Properties.Resources.error, SystemInformation.IconSize).ToBitmap();
                    break;

                case MessageBoxIcon.Asterisk:
                    //
                    // Shows the Information Icon
                    //
                    pictureBox1.Image = new Icon(Properties.Resources.information, SystemInformation.IconSize).ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    //
                    // Shows the Warning Icon
                    //
                    pictureBox1.Image = new Icon(Properties.Resources.warning_triangle, SystemInformation.IconSize).ToBitmap();
                    break;
            }

            // This clears any default button from an earlier call on the same instance. If the
            // requested button is hidden, the dialog has no default button. For example,
            // MessageBoxButtons.OK with the Button3 default hides bttnCancel, so nothing is
            // accepted on Enter.
            this.AcceptButton = null;
            // The form is not shown yet, so Visible reads false here; the requested visibility
            // follows from the buttons value set in the switch above.
            bool showFirst = true;
            bool showSecond = buttons != MessageBoxButtons.OK && buttons != MessageBoxButtons.OKCancel;
            bool showThird = buttons != MessageBoxButtons.OK && buttons != MessageBoxButtons.YesNo;
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    if (showFirst)
                    {
                        //
                        // Default button is the first (Yes or Abort or OK) Button
                        //
                        this.AcceptButton = this.bttnOk;
                    }
                    break;

                case MessageBoxDefaultButton.Button2:
                    if (showSecond)
                    {
                        //
                        // Default button is the second (No or Retry) Button
                        //
                        this.AcceptButton = this.bttnNo;
                    }
                    break;

                // Button3 and any value not listed pick the third button.
                default:
                    if (showThird)
                    {
                        //
                        // Default button is the third (Cancel or Ingore) Button
                        //
                        this.AcceptButton = this.bttnCancel;
                    }
                    break;
            }

            return ShowForm(owner);
        }
        /// <summary>
        /// Escape is handled here before the form's CancelButton sees it, so the dialog closes with
        /// no button's DialogResult assigned. A modal form closed this way returns
        /// DialogResult.Cancel, even in Abort/Retry/Ignore mode where the third button would give
        /// Ignore.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //
            // If the user escapes the message box, we should close the message box.
            //
            if (keyData == Keys.Escape)
            {
                //
                // Closing form on Escape with no DialogResult given
                //
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Displays message box.
        /// </summary>
        /// <returns></returns>
        public DialogResult ShowForm()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Displays message box.
        /// </summary> 
        /// <param name="owner"> </param>
        /// <returns></returns>
        public DialogResult ShowForm(IWin32Window owner)
        {
            return ShowDialog(owner);
        }

        /// <summary>
        /// Close the form
        /// </summary>
        public void CloseForm()
        {
            Close();
        }

        /// <summary>
        /// Free form resource
        /// </summary>
        public void DisposeForm()
        {
            // base.Dispose() runs Dispose(true), which also releases the designer components.
            base.Dispose();
        }

        /// <summary>
        /// Delegate is abstraction over a created instance of the iwMessageBox or its derived types.
        /// </summary>
        public static Func<string, IfiwMessageBoxEx> CreateInstance { get; set; } = (string message) =>
        {
            var instance = WUIPluginLoader.Load<IfiwMessageBoxEx>(message);
            // When no plug-in is returned, the built-in form is created.
            if (instance == null)
            {
                instance = new iwMessageBox(message);
            }
            return instance;
        };

        #endregion Workarien

        #region Public static functions

        //
        // Methods exposed so this class can be used as an MSGBox replacement.
        // They must be overloaded and must create an interface to the most
        // base class.
        //
        /// <summary>
        /// Displays a message box with specified text.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static DialogResult Show(string message)
        {
            // ShowForm blocks until the dialog closes, so the theming scope stays active for the
            // dialog's whole lifetime.
            using (new EnableThemingInScope(true))
            {
                return CreateInstance(message).ShowForm();
            }
        }

        /// <summary>
        /// Displays a message box with specified text.
        /// </summary>
        /// <param name="message">The text displayed in the message box.</param>
        /// <param name="botton1Visible"></param>
        /// <param name="button1Text"></param>
        /// <param name="botton2Visible"></param>
        /// <param name="button2Text"></param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string message, bool botton1Visible, string button1Text, bool botton2Visible, string button2Text)
        {
            using (new EnableThemingInScope(true))
            {
                // This path calls the parameterless ShowForm, so the button results are the
                // designer's Yes, No and Cancel. A button left visible with blank or whitespace
                // text keeps its resource text.
                var mb = CreateInstance(message);
                if (!botton1Visible)
                {
                    mb.Button1Visible = false;
                }
                else if (!String.IsNullOrWhiteSpace(button1Text))
                {
                    mb.Button1Text = button1Text;
                }

                if (!botton2Visible)
                {
                    mb.Button2Visible = false;
                }
                else if (!String.IsNullOrWhiteSpace(button2Text))
                {
                    mb.Button2Text = button2Text;
                }

                return mb.ShowForm();
            }
        }

        /// <summary>
        /// Displays a message box with specified text.
        /// </summary>
        /// <param name="message">The text displayed in the message box.</param>
        /// <param name="botton1Visible"></param>
        /// <param name="button1Text"></param>
        /// <param name="botton2Visible"></param>
        /// <param name="button2Text"></param>
        /// <param name="botton3Visible"></param>
        /// <param name="button3Text"></param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string message, bool botton1Visible, string button1Text, bool botton2Visible, string button2Text, bool botton3Visible, string button3Text)
        {
            // Like the two-button overload, but the third button can also be hidden or relabeled.
            // Results stay Yes, No and Cancel.
            using (new EnableThemingInScope(true))
            {
                var mb = CreateInstance(message);
                if (!botton1Visible)
                {
                    mb.Button1Visible = false;
                }
                else if (!String.IsNullOrWhiteSpace(button1Text))
                {
                    mb.Button1Text = button1Text;
                }

                if (!botton2Visible)
                {
                    mb.Button2Visible = false;
                }
                else if (!String.IsNullOrWhiteSpace(button2Text))
                {
                    mb.Button2Text = button2Text;
                }

                if (!botton3Visible)
                {
                    mb.Button3Visible = false;
                }
                else if (!String.IsNullOrWhiteSpace(button3Text))
                {
                    mb.Button3Text = button3Text;
                }

                return mb.ShowForm();
            }
        }

        /// <summary>
        /// Displays a message box with specified text and caption.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string text, string caption)
        {
            using (new EnableThemingInScope(true))
            {
                // The text is passed both to the factory and to ShowForm, so the label gets its
                // value again inside InternalShowForm.
                return CreateInstance(text).ShowForm(text, caption);
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, and buttons.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            using (new EnableThemingInScope(true))
            {
                return CreateInstance(text).ShowForm(text, caption, buttons);
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, buttons, and icon.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (new EnableThemingInScope(true))
            {
                return CreateInstance(text).ShowForm(text, caption, buttons, icon);
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, buttons, and icon with the specified owner.
        /// </summary>
        /// <param name="owner">An implementation of System.Windows.Forms.IWin32Window that will own the modal dialog box.</param>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (new EnableThemingInScope(true))
            {
                return CreateInstance(text).ShowForm(owner, text, caption, buttons, icon);
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, checkbox, buttons, icon and with the specified owner.
        /// </summary>
        /// <param name="owner">An implementation of System.Windows.Forms.IWin32Window that will own the modal dialog box.</param>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="checkboxCaption">The text displayed in the check box.</param>
        /// <param name="checkboxInitialState">Check box initial state. TRUE - Checked; FALSE - Unchecked</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="bCheckBoxResult">Check box result parameter. It will get updated to TRUE - Checked; FALSE - Unchecked on return.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(IWin32Window owner, string text, string caption, string checkboxCaption, bool checkboxInitialState, MessageBoxButtons buttons, MessageBoxIcon icon, out bool bCheckBoxResult)
        {
            using (new EnableThemingInScope(true))
            {
                var mb = CreateInstance(text);
                // For this class the CheckboxText assignment on the next line sets visibility from
                // the text again, so both lines agree.
                mb.CheckboxVisible = (string.IsNullOrEmpty(checkboxCaption))? false : true;
                mb.CheckboxText = checkboxCaption;
                mb.CheckboxChecked = checkboxInitialState;
                DialogResult dlgResult = mb.ShowForm(owner, text, caption, buttons, icon);
                // ShowDialog leaves the form undisposed, so the checkbox state is still readable
                // after it returns.
                bCheckBoxResult = mb.CheckboxChecked;
                return dlgResult;
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, buttons, and icon and default button.
        /// </summary>
        /// <param name="text">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="buttons">One of the System.Windows.Forms.MessageBoxButtons values that specifies which buttons to display in the message box.</param>
        /// <param name="icon">One of the System.Windows.Forms.MessageBoxIcon values that specifies which icon to display in the message box.</param>
        /// <param name="defaultButton">One of the System.Windows.Forms.MessageBoxDefaultButton values that specifies the default button for the message box.</param>
        /// <returns>
        /// One of the System.Windows.Forms.DialogResult values.
        /// </returns>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            using (new EnableThemingInScope(true))
            {
                return CreateInstance(text).ShowForm(text, caption, buttons, icon, defaultButton);
            }
        }

        /// <summary>
        /// Displays a message box with specified text, caption, check box and button captions
        /// </summary>
        /// <param name="message">The text displayed in the message box.</param>
        /// <param name="caption">The text displayed in the title bar of the message box.</param>
        /// <param name="checkboxText">The text displayed in the message check box.</param>
        /// <param name="button1Text">The text displayed in the message box first button.</param>
        /// <param name="button2Text">The text displayed in the message box second button.</param>
        /// <param name="checkboxChecked">(in) The checkbox intial value to show (out) The checkbox selection</param>
        /// <returns></returns>
        public static DialogResult Show(string message, string caption, string checkboxText, string button1Text, string button2Text, ref bool checkboxChecked)
        {
            // Passing string.Empty as the third text keeps the third button hidden.
            return Show(message, caption, checkboxText, button1Text, button2Text, string.Empty, ref checkboxChecked);
        }

        /// <summary>
        /// Only buttons with non-empty text are shown, and they return Yes, No and Cancel in order.
        /// If all three texts are empty, no button is shown and only Escape or the close box ends
        /// the dialog.
        /// </summary>
        public static DialogResult Show(string message, string caption, string checkboxText, string button1Text, string button2Text, string button3Text, ref bool checkboxChecked)
        {
            using (new EnableThemingInScope(true))
            {
                // The checkbox text goes to the constructor, so visibility is decided before the
                // dialog is shown.
                var mb = CreateInstanceEx(message, checkboxText);

                //
                // Set caption if caller set
                //
                if (!String.IsNullOrEmpty(caption))
                {
                    mb.Caption = caption;
                }

                //
                // Set button text; some might some times empty
                // So we will show in UI only if the button text is not empty
                // By default button text will be shown as Yes No Cancel, if there is no button caption passed
                //
                mb.Button1Visible = (string.IsNullOrEmpty(button1Text))? false : true;
                mb.Button2Visible = (string.IsNullOrEmpty(button2Text))? false : true;
                mb.Button3Visible = (string.IsNullOrEmpty(button3Text))? false : true;
                if (!String.IsNullOrEmpty(button1Text))
                {
                    mb.Button1Text = button1Text;
                }
                if (!String.IsNullOrEmpty(button2Text))
                {
                    mb.Button2Text = button2Text;
                }
                if (!String.IsNullOrEmpty(button3Text))
                {
                    mb.Button3Text = button3Text;
                }

                //
                // Set Checkbox checked
                //
                mb.CheckboxChecked = checkboxChecked;

                //
                // Make it modal
                //
                var result = mb.ShowForm();

                //
                // Get Checkbox checked status
                //
                checkboxChecked = mb.CheckboxChecked;

                return result;
            }
        }

        /// <summary>
        /// Delegate is the abstraction of iwMessageBoxEx instance.
        /// </summary>
        public static Func<string, string, IfiwMessageBoxEx> CreateInstanceEx { get; set; } = (string message, string checkboxText) =>
        {
            // This works like CreateInstance but also passes the checkbox text to the plug-in
            // loader and the constructor.
            var instance = WUIPluginLoader.Load<IfiwMessageBoxEx>(message, checkboxText);
            if (instance == null)
            {
                instance = new iwMessageBox(message, checkboxText);
            }
            return instance;
        };
        #endregion Public static functions

        #region Events
        /// <summary>
        /// Sets the default icon and fits the layout to the content when the form loads.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void iwMessageBox_Load(object sender, EventArgs e)
        {
            try
            {
                // The height, width and position changes below are batched into one layout pass.
                this.SuspendLayout();

                //
                // Set the default message box icon if not specified already
                //
                if (pictureBox1.Image == null)
                {
                    // This is reached for MessageBoxIcon.None, Question and any value the icon
                    // switch does not map. The application icon is used then.
                    pictureBox1.Image = new Icon(Properties.Resources.daldaTia, SystemInformation.IconSize).ToBitmap();
                }

                //
                // Compute the correct height requied for the label 
                // 
                EnsureLabelTextVisible(this.lblMessage);

                //
                // Widen up buttons if the text length so dictates
                //
                EnsureButtonTextVisible(this.bttnOk);
                EnsureButtonTextVisible(this.bttnNo);
                EnsureButtonTextVisible(this.bttnCancel);

                // The form is designed with room for the checkbox panel. When the panel is hidden
                // that height is removed.
                if(!panelCheckbox.Visible)
                {
                    //
                    // Re-center based on height of checkbox
                    // We have added checkbox outside the button panel so that when its hidden its highlight/active border rendering is going weird
                    // During this reorganization we are centering the form between title bar and button panel by shifting up
                    //
                    this.Height -= panelCheckbox.Height;
                    // The form shrinks from the bottom, so moving it down by half keeps its
                    // vertical center. Example: a panel height of 30 gives Height -30 and Top +15.
                    this.Top += panelCheckbox.Height / 2;
                }

                //
                // Re-position and shrink the width of mesage box (lblMessage) if its wider than we really need
                // For precise calculation we calculated the actual size of the string in the passed font, which is not that straightforward
                // So we are using hueristic: The initial part of this method is over estimating the height of the label and width of the form
                // and centering the message box by shifting it up left. Here we are shrinking it by reversing the shifting we had done earlier
                // and setting the width of the hierarchy based on the actual size
                //
                TightFitLabelText();

                this.ResumeLayout();
            }
            catch(Exception exception)
            {
                // A failure during sizing is only logged as a warning. The dialog still opens at
                // whatever size it had reached.
                Log.PublishException(ExceptionType.Warning, exception, nameof(iwMessageBox_Load));
            }
        }

        /// <summary>
        /// This must run after EnsureLabelTextVisible, because it reads the label width that method
        /// may have narrowed. Example: MaximumSize.Width 400 and label width 300 give difference =
        /// 400 - 300 - 10 = 90. The form loses 90 pixels and moves right by 45, so its center stays
        /// put.
        /// </summary>
        private void TightFitLabelText()
        {
            // MESSAGE_BOX_MARGIN matches the 10 pixels of padding EnsureLabelTextVisible adds. If
            // the label was never narrowed, the condition fails and the form keeps its designer
            // width.
            if (lblMessage.Width + MESSAGE_BOX_MARGIN < lblMessage.MaximumSize.Width)
            {
                int difference = lblMessage.MaximumSize.Width - lblMessage.Width - MESSAGE_BOX_MARGIN;
                this.Width -= difference;
                this.Left += (difference/2);
            }
        }

        /// <summary>
        /// This grows the label and form for tall text, or narrows the label for short text, never
        /// both. Empty or hidden labels are left alone.
        /// </summary>
        private void EnsureLabelTextVisible(System.Windows.Forms.Label lbl)
        {
            if (lbl.Visible && (false == String.IsNullOrEmpty(lbl.Text)))
            {
                using (System.Drawing.Graphics grfx = lbl.CreateGraphics())
                {
                    // Passing MaximumSize.Width lets the measurement wrap, so the height covers
                    // every wrapped line.
                    System.Drawing.SizeF tsize = grfx.MeasureString(lbl.Text, lbl.Font, lbl.MaximumSize.Width);
                    if (tsize.Height > lbl.Height)
                    {
                        // Example: label height 40 and measured height 73.6 give new height 74 and
                        // cDeltaY 34. The form grows by 34 and moves up by 17.
                        int cDeltaY = lbl.Height;
                        // The cast truncates, so adding 0.5 rounds to the nearest pixel.
                        lbl.Height = (int)(tsize.Height + 0.5);
                        cDeltaY = lbl.Height - cDeltaY;
                        this.Height += cDeltaY;
                        // Only half the growth is taken from the top, so the form grows around its
                        // middle rather than only downward.
                        this.Top -= cDeltaY / 2;    //Because we do not want the form to shift down, we shift it up half as much as we can afforded because we will also need a gap between the msgbox and bottom of the screen
                    }
                    else
                    {
                        // Example: measured width 200.3 gives 210.3, which is under a 400 maximum,
                        // so the label becomes 210 wide. TightFitLabelText then shrinks the form
                        // to match.
                        if (tsize.Width + MESSAGE_BOX_MARGIN < lbl.MaximumSize.Width)
                        {
                            lbl.Width = (int)(tsize.Width + MESSAGE_BOX_MARGIN);
                        }
                    }
                }
            }
        }

        private void EnsureButtonTextVisible(Button bttn)
        {
            if (bttn.Visible && (false == String.IsNullOrEmpty(bttn.Text)))
            {
                using (System.Drawing.Graphics grfx = bttn.CreateGraphics())
                {
                    // With no width limit the text is measured as a single line, which is how the
                    // button draws it.
                    System.Drawing.SizeF tsize = grfx.MeasureString(bttn.Text, bttn.Font);
                    //
                    // this doesn't cover all of the "Cancel" text and icon in the button in some languages
                    // Add margin also to the required size
                    //
                    if (tsize.Width > bttn.Width - bttn.Margin.Left - bttn.Margin.Right)
                    {
                        bttn.Width = (int)(tsize.Width + bttn.Margin.Left + bttn.Margin.Right + 0.5);
                    }
                }
            }
        }
        #endregion
    }
}
