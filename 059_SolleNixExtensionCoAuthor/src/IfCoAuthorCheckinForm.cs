/*
 * Check-in controller holding the option settings, the message and the view: all three options are
 * enabled by default, and new document is the only one checked.
 */
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // its interface stands in CoAuthorFormContracts.cs, which is built
    public partial class CoAuthorCheckinForm : Form, IfCoAuthorCheckinForm
    {
        public IfCoAuthorCheckinFormView FormView { get; set; }
        public CoAuthorCheckinForm()
        {
            InitializeComponent();
        }

        #region IfCoAuthorCheckinForm
        public bool ReplaceOriginalEnabled { get; set; } = true;

        public bool NewVersionEnabled { get; set; } = true;

        public bool NewDocumentEnabled { get; set; } = true;

        public string Message { get; set; } = "";

        public bool ReplaceOriginalChecked { get; set; } = false;

        public bool NewVersionChecked { get; set; } = false;

        /// <summary>
        /// The only option checked by default, so an unchanged form selects a new document.
        /// </summary>
        public bool NewDocumentChecked { get; set; } = true;


        #endregion
        #region Private methods

        #endregion

        #region Events
        #endregion

        #region FormEvents
        #endregion


    }
}
