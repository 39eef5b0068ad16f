using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// The interface to support the comapre view.
    /// </summary>
    public abstract class IfWAddinCompareFormImpl : IfWAddinCompareForm
    {
        /// <summary>Occurs when FormClosing event fired.</summary>
        public event FormClosingEventHandler FormClosing;

        /// <summary>
        /// Raise FormClosing event.
        /// </summary>
        /// <param name="e">Form closing event information.</param>
        protected virtual void OnFormClosing(FormClosingEventArgs e)
        {
            // The null-conditional call means raising with no subscribers is a no-op; the sender
            // is always this form, not the caller.
            FormClosing?.Invoke(this, e);
        }

        #region IfWAddinCompareForm Members

        /// <summary>
        /// Revised document's author
        /// </summary>
        public abstract string RevisedAuthor { get; set; }

        /// <summary>
        /// Original document's author
        /// </summary>
        public abstract string OriginalAuthor { get; set; }

        /// <summary>
        /// Connection mode
        /// </summary>
        public virtual IWEnumConnectionMode ConnectionMode { protected get; set; }

        #endregion

        #region IfiwForm Members

        /// <summary>
        /// Return result received from dialog.
        /// </summary>
        public abstract DialogResult DialogResult { get; }

        /// <summary>
        /// Close the compare view.
        /// </summary>
        public abstract void CloseForm();

        /// <summary>
        /// Dispose the compare view.
        /// </summary>
        public abstract void DisposeForm();

        /// <summary>
        /// Pre-designate 'Original' and 'Revised' document for comparison against active document
        /// </summary>
        public abstract void PredesignateComparisonOperandAgainstActiveDocument(IWObject documentObj,bool asOriginal);

        /// <summary>
        /// Pre-designate 'Original' and 'Revised' documents for compare view.
        /// </summary>
        /// <param name="originalDocument">Original document.</param>
        /// <param name="revisedDocument">Revised document.</param>
        public abstract void PredesignateComparisonOperands(IWObject originalDocument, IWObject revisedDocument);

        /// <summary>
        /// Show the compare view form.
        /// </summary>
        public abstract DialogResult ShowForm();

        /// <summary>
        /// Show the compare view form.
        /// </summary>
        public abstract DialogResult ShowForm(IWin32Window owner);

        #endregion
    }
}
