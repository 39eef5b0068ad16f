namespace daldaTia.iwObjects
{
    partial class StackTraceWindow
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StackTraceWindow));
            this.bttnClose = new System.Windows.Forms.Button();
            this.stackTraceLabel = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // bttnClose
            // 
            resources.ApplyResources(this.bttnClose, "bttnClose");
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnClose.Name = "bttnClose";
            this.bttnClose.UseVisualStyleBackColor = true;
            this.bttnClose.Click += new System.EventHandler(this.bttnClose_Click);
            // 
            // stackTraceLabel
            // 
            resources.ApplyResources(this.stackTraceLabel, "stackTraceLabel");
            this.stackTraceLabel.BackColor = System.Drawing.SystemColors.Control;
            this.stackTraceLabel.Name = "stackTraceLabel";
            this.stackTraceLabel.ReadOnly = true;
            // 
            // StackTraceWindow
            // 
            this.AcceptButton = this.bttnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnClose;
            this.Controls.Add(this.stackTraceLabel);
            this.Controls.Add(this.bttnClose);
            this.Name = "StackTraceWindow";
            this.MinimizeBox = false;  
            this.ShowIcon = false;     
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button bttnClose;
        private System.Windows.Forms.TextBox stackTraceLabel;
    }
}
