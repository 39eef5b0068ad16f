/*
 * Comparison form with original and revised authors and a write-only connection mode. It has calls
 * that preset its two operands, and its FormClosing event and DialogResult follow the Windows
 * Forms types.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfWAddinCompareForm : IfiwForm
    {
        event System.Windows.Forms.FormClosingEventHandler FormClosing;

        DialogResult DialogResult { get; }
        IWEnumConnectionMode ConnectionMode { set; }

        string RevisedAuthor { get; set; }
        string OriginalAuthor { get; set; }

        void PredesignateComparisonOperands(IWObject originalDocument, IWObject revisedDocument);
        /// <summary>
        /// asOriginal chooses which side the given object fills; the active document takes the
        /// other side.
        /// </summary>
        void PredesignateComparisonOperandAgainstActiveDocument(IWObject documentObj, bool asOriginal);
    }
}
