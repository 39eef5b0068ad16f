/*
 * Builds a modal dialog that shows a message and up to three radio-button choices, and reports the
 * chosen choice as an index. Callers get an instance through CreateInstance, set the label and
 * button texts and visibility through the write-only properties, and call ShowDialog through the
 * interface. They read SelectedIdx after the dialog closes. Only the OK button writes the index,
 * so Cancel or closing the window leaves it at -1.
 */
using System;
using System.Windows.Forms;

namespace daldaTia.iwObjects
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]  // Reason: holds UI form
    public class frmExistingFile : Form, daldaTia.IWInterfaces.IfrmExistingFile
    {
        /// <summary>
        /// Index of the radio button checked when OK was pressed (0, 1 or 2), or -1 if OK was never
        /// pressed.
        /// </summary>
        int selectedIdx;

        #region Globals

        #endregion

        #region Form Functions...

        public frmExistingFile() : base()
        {
            this.InitializeComponent();
            // -1 marks "no choice confirmed", so a caller can tell Cancel apart from choosing the
            // first option.
            this.selectedIdx = -1;
        }

        public string DisplayText { set { this.lblDisplay.Text = value; } }
        public string ToDoText { set { this.lblLabel.Text = value; } }

        /// <summary>
        /// The accessible name is kept equal to the visible text so screen readers announce the
        /// caller's wording rather than the designer default.
        /// </summary>
        public string rbButton1Text { set { this.rdButton1.Text = value; this.rdButton1.AccessibleName = value; } }
        public bool rbButton1Visible { set { this.rdButton1.Visible = value; } }
        public string rbButton2Text { set { this.rdButton2.Text = value; this.rdButton2.AccessibleName = value; } }
        public bool rbButton2Visible { set { this.rdButton2.Visible = value; } }
        public string rbButton3Text { set { this.rdButton3.Text = value; this.rdButton3.AccessibleName = value; } }
        public bool rbButton3Visible { set { this.rdButton3.Visible = value; } }

        public int SelectedIdx { get { return this.selectedIdx; } }


        #endregion

        #region Form Events

        /// <summary>
        /// Runs before the form closes with DialogResult.OK. Radio buttons in the same container
        /// exclude each other, so at most one branch assigns; rdButton1 starts checked, so OK
        /// normally yields at least 0.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (this.rdButton1.Checked == true) this.selectedIdx = 0;
            if (this.rdButton2.Checked == true) this.selectedIdx = 1;
            if (this.rdButton3.Checked == true) this.selectedIdx = 2;
        }
        #endregion Form Events

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CustomLabel lblDisplay;
        private CustomLabel lblLabel;
        private System.Windows.Forms.RadioButton rdButton1;
        private System.Windows.Forms.RadioButton rdButton2;
        private System.Windows.Forms.RadioButton rdButton3;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button IDCancel;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDisplay = new CustomLabel();
            this.lblLabel = new CustomLabel();
            this.rdButton1 = new System.Windows.Forms.RadioButton();
            this.rdButton2 = new System.Windows.Forms.RadioButton();
            this.rdButton3 = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.IDCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblDisplay
            // 
            this.lblDisplay.Location = new System.Drawing.Point(27, 34);
            this.lblDisplay.Name = "lblDisplay";
            this.lblDisplay.Size = new System.Drawing.Size(438, 119);
            this.lblDisplay.TabIndex = 0;
            this.lblDisplay.IsAccessible = true;
            // 			
            // lblLabel
            // 			
            this.lblLabel.AutoSize = true;
            this.lblLabel.Location = new System.Drawing.Point(27, 167);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(161, 25);
            this.lblLabel.TabIndex = 1;
            this.lblLabel.Text = "Do you want to:";
            this.lblLabel.IsAccessible = true;
            // 
            // rdButton1
            // 
            this.rdButton1.AutoSize = true;
            this.rdButton1.Checked = true;
            this.rdButton1.Location = new System.Drawing.Point(69, 218);
            this.rdButton1.Name = "rdButton1";
            this.rdButton1.Size = new System.Drawing.Size(236, 29);
            this.rdButton1.TabIndex = 2;
            this.rdButton1.TabStop = true;
            this.rdButton1.Text = "Replace existing file";
            this.rdButton1.UseVisualStyleBackColor = true;
            // 
            // rdButton2
            // 
            this.rdButton2.AutoSize = true;
            this.rdButton2.Location = new System.Drawing.Point(69, 266);
            this.rdButton2.Name = "rdButton2";
            this.rdButton2.Size = new System.Drawing.Size(300, 29);
            this.rdButton2.TabIndex = 3;
            this.rdButton2.Text = "Open with a different name";
            this.rdButton2.UseVisualStyleBackColor = true;
            // 
            // rdButton3
            // 
            this.rdButton3.AutoSize = true;
            this.rdButton3.Location = new System.Drawing.Point(69, 314);
            this.rdButton3.Name = "rdButton3";
            this.rdButton3.Size = new System.Drawing.Size(27, 26);
            this.rdButton3.TabIndex = 4;
            this.rdButton3.UseVisualStyleBackColor = true;
            this.rdButton3.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(240, 358);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(115, 39);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // IDCancel
            // 
            this.IDCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.IDCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.IDCancel.Location = new System.Drawing.Point(367, 358);
            this.IDCancel.Name = "IDCancel";
            this.IDCancel.Size = new System.Drawing.Size(115, 39);
            this.IDCancel.TabIndex = 6;
            this.IDCancel.Text = "Cancel";
            this.IDCancel.UseVisualStyleBackColor = true;
            // 
            // frmExistingFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 417);
            this.Controls.Add(this.IDCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rdButton3);
            this.Controls.Add(this.rdButton2);
            this.Controls.Add(this.rdButton1);
            this.Controls.Add(this.lblLabel);
            this.Controls.Add(this.lblDisplay);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExistingFile";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "daldaTia";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
        #region Delegates

        /// <summary>
        /// Uses the plugin-supplied implementation when WUIPluginLoader.Load returns one, and
        /// otherwise falls back to this form. Being a static field, it can be reassigned to
        /// substitute another factory.
        /// </summary>
        public static Func<daldaTia.IWInterfaces.IfrmExistingFile> CreateInstance =
            () => WUIPluginLoader.Load<daldaTia.IWInterfaces.IfrmExistingFile>() ?? new frmExistingFile();
        /// <summary>
        /// Explicit interface member that forwards to Form.ShowDialog, so the dialog is modal and
        /// blocks until OK or Cancel sets its DialogResult.
        /// </summary>
        DialogResult daldaTia.IWInterfaces.IfrmExistingFile.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion
    }
}
