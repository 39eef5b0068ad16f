using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace iwWCS
{
    [ExcludeFromCodeCoverage]
    public class Form1 : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The constructor never calls InitializeComponent, so components stays null and Dispose
        /// skips it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public Form1()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }
    }
}
