/*
 * Declares the factory a session uses to create its HTTP requester and its four picker kinds.
 */
namespace daldaTia.Work.Tools
{
	public interface IPlugInSessionFactory
	{
        IWHttpRequester CreateHttpRequester();
		IWFilePicker CreateFilePicker();
		IWLocationPicker CreateLocationPicker();
		IWNewProfilePicker CreateNewProfilePicker();
		IWNewVersionPicker CreateNewVersionPicker();
	}
}
