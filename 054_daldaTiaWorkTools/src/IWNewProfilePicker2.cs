namespace daldaTia.Work.Tools
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Owns the picker, so dispose it after reading SaveLocation and NewDocument.
	/// </summary>
	public interface IWNewProfilePicker2 : IDisposable
	{
		IWNewProfilePicker PickerObject { get; }

		// Shows modal without a parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal();

		// Shows modal using *this* parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal(IWin32Window owner);

		// Available after the form has exited for the selected document.
		IWLocationProfile SaveLocation { get; }
		/// <summary>
		/// Null when the dialog was cancelled.
		/// </summary>
		IWDocumentProfile NewDocument { get; }

		// Available after the form has exited.
		IPlugInSession2 SelectedSession { get; }
	}
}
