namespace daldaTia.Work.Tools
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Common base for the embedded web pickers.
	/// </summary>
	public interface IWPicker
	{
		// Typical picker calls...
		DialogResult ShowModal();
		DialogResult ShowModal(IWin32Window owner);

		// UrlRoute is the WebClient/developer theme-specific page to load the web frame from;
		// This urlparameters are normally extracted when the UiPlugin method is invoked, but can be overwritten
		// by syncing this url route between these objects
		// String will start with a '#', for the legacy pages - may require an 'if' statement to determine which page
		// should be routed to, if VDR and WebClient have different starting pages.
		string UrlRoute { get; set; }

		// Authentication requested, called when 'requiresAuthentication' message is received from an 'already embedded' picker
		// this LOAD_URL or FORM_URL call should include both 'Url Route' AND authorization header
		event WAuthRequiredEventHandler PickerAuthRequired;
	}
}
