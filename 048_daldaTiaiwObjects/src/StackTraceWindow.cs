using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// This displays the Stack Trace as text - added as a generic utility to support detecting more exceptions.
    /// Requested as part of improving resiliency of apps.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class StackTraceWindow : Form
    {
        public StackTraceWindow()
        {
            InitializeComponent();
        }

        public string StackTraceText
        {
            get { return stackTraceLabel.Text;}
            // Setting this replaces the whole text in the read-only text box.
            set {  stackTraceLabel.Text = value;}
        }

        private void bttnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // A failure while closing is logged and then shown in the error box, with an empty
                // log folder path.
                this.Close();
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.GENERIC, ex, string.Empty);

                // Theming is enabled only for the error box shown inside this scope.
                using (new EnableThemingInScope(true))
                {
                    string logFolderPath = String.Empty;
                    iwErrorBox.DebugShow(ex, logFolderPath);
                }
            }
        }
    }
}
