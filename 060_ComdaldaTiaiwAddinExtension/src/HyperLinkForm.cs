using System;
using System.Diagnostics.CodeAnalysis;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// The HyperLinkForm implement add host document hyperlink
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class HyperLinkForm : 
        LocalizableHyperLinkForm,
        IfHyperLinkForm
    { 
        #region Local variables

        private bool m_bSelectionInDocument;
        #endregion

        #region constructor
        /// <summary>
        /// Default parameterless constructor to create the object reference of the class
        /// </summary>
        public HyperLinkForm()
        {
            m_bSelectionInDocument = false;
        }
        #endregion

        #region IfHyperLinkForm Members
        public bool SelectionInDocument
        {
            get { return m_bSelectionInDocument; }
            set 
            {
                m_bSelectionInDocument = value;
                // While the selection in the document is used, the text box shows a fixed label
                // and is locked, and HyperlinkText ignores it.
                if (m_bSelectionInDocument)
                {
                    this.txtHyperlinkText.Text = LocalizableResources.IDS_SELECTIONINDOCUMENT;
                    this.txtHyperlinkText.Enabled = false;
                }
                else
                {
                    this.txtHyperlinkText.Enabled = true;
                }
            }
        }

        public string HyperlinkText
        {
            get 
            {
                // Returns an empty string while the selection is used, so the caller takes the
                // text from the document.
                string strHyperlinkText = "";
                if (!m_bSelectionInDocument)
                {
                    strHyperlinkText = this.txtHyperlinkText.Text;
                }
                return strHyperlinkText; 
            }
            set 
            {
                if (!m_bSelectionInDocument)
                {
                    this.txtHyperlinkText.Text = value;
                }
            }
        }

        public string Hyperlink
        {
            get { return this.lblHyperlink?.Text; }
            set
            {
                this.lblHyperlink.Text = value;
            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// initialize the form
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // HyperLinkForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(13F, 32F);
            this.ClientSize = new System.Drawing.Size(1153, 289);
            this.Name = "HyperLinkForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Form callback implementation

        /// <summary>
        /// virtual function implement initial the form UI
        /// </summary>
        public void HyperLinkFormInitialize()
        {
            // The layout is applied on demand through this callback, not in the constructor.
            InitializeComponent();
        }

        /// <summary>
        /// virtual function implement show the form UI
        /// </summary>
        /// <returns>return the close status</returns>
        public System.Windows.Forms.DialogResult ShowForm()
        {
            return this.ShowDialog();
        }

        /// <summary>
        /// virtual function implement show the form UI
        /// </summary>
        /// <returns>return the close status</returns>
        public System.Windows.Forms.DialogResult ShowForm(System.Windows.Forms.IWin32Window owner)
        {
            return this.ShowDialog(owner);
        }

        /// <summary>
        /// virtual function implement close the form
        /// </summary>
        public void CloseForm()
        {
            this.Close();
        }

        /// <summary>
        /// virtual function implement dispose the form resource
        /// </summary>
        public void DisposeForm()
        {
            this.Dispose();
        }
        #endregion
        #region Create Instance Singleton

        /// <summary>
        /// singleton pattern create instance function.
        /// </summary>
        public static Func<IfHyperLinkForm> CreateInstance { get; set; } =
            new Func<IfHyperLinkForm>(() =>
            {
                // A form supplied by a UI plug-in takes precedence; this class is used only when
                // none loads. The property is settable so the factory can be replaced.
                return WUIPluginLoader.Load<IfHyperLinkForm>() ??
                new HyperLinkForm();
            });
        #endregion
    }
}
