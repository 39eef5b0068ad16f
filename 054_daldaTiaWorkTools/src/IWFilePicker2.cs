using System;
using System.Windows.Forms;

namespace daldaTia.Work.Tools
{
	/// <summary>
	/// Owns the underlying picker; dispose it after the selection has been read.
	/// </summary>
	public interface IWFilePicker2 : IDisposable
	{
		IWFilePicker PickerObject { get; }

		// Shows modal without a parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal();

		// Shows modal using *this* parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal(IWin32Window owner);

		// Convenience methods to get just the document used to commit the picker selection
		IWDocumentProfile SelectedDocument { get; }
		/// <summary>
		/// Holds several entries only when MultipleSelection was set on PickerObject.
		/// </summary>
		IWDocumentProfile[] SelectedDocuments { get; }

		/// <summary>
		/// The server the user picked from, needed to act on the selection.
		/// </summary>
		IPlugInSession2 SelectedSession { get; }
	}
}
