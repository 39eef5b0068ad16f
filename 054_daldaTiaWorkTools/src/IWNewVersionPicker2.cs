namespace daldaTia.Work.Tools
{
	using System;
    using System.Windows.Forms;

	/// <summary>
	/// The original document comes from the factory call; dispose the picker when done.
	/// </summary>
	public interface IWNewVersionPicker2 : IDisposable
	{
		IWNewVersionPicker PickerObject { get; }

		// Shows modal without a parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal();

		// Shows modal using *this* parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal(IWin32Window owner);

		// Available after the form has exited for the selected document.
		IWDocumentProfile OriginalDocument { get; }
		/// <summary>
		/// Valid only after the dialog was confirmed.
		/// </summary>
		IWDocumentProfile NewVersionDocument { get; }
	}
}
