/*
 * Declares file, location and new-profile picker creation for a set of sessions, each in an
 * original and a 2-suffixed form, and each given the session the picker starts from.
 */
namespace daldaTia.Work.Tools
{
	public interface IPlugInSessionsFactory
	{
		IWFilePicker CreateFilePicker(IPlugInSession2 startSession);
		IWLocationPicker CreateLocationPicker(IPlugInSession2 startSession);
		IWNewProfilePicker CreateNewProfilePicker(IPlugInSession2 startSession);

		IWFilePicker2 CreateFilePicker2(IPlugInSession2 startSession);
		IWLocationPicker2 CreateLocationPicker2(IPlugInSession2 startSession);
		IWNewProfilePicker2 CreateNewProfilePicker2(IPlugInSession2 startSession);
	}
}
