namespace daldaTia.Work.Tools
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Owns the picker, so dispose it after reading the results.
	/// </summary>
	public interface IWLocationPicker2 : IDisposable
	{
		IWLocationPicker PickerObject { get; }

		// Shows modal without a parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal();

		// Shows modal using *this* parent window.
		// ID selected document/folder, Action option (view/download/update), Session of server picked from.
		DialogResult ShowModal(IWin32Window owner);

		// Available after the form has exited for the selected documents/folders.
		IWLocationProfile SelectedLocation { get; }
		/// <summary>
		/// Holds several entries only with MultipleSelection.
		/// </summary>
		IWLocationProfile[] SelectedLocations { get; }

		// Available after the form has exited.
		IPlugInSession2 SelectedSession { get; }
	}
}
