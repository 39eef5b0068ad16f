/*
 * Extends the session factory with the 2-suffixed pickers, a version picker built for a given
 * document, and a profile built from a JSON string.
 */
namespace daldaTia.Work.Tools
{
	public interface IPlugInSessionFactory2 : IPlugInSessionFactory
	{
		IWFilePicker2 CreateFilePicker2();
		IWLocationPicker2 CreateLocationPicker2();
		IWNewProfilePicker2 CreateNewProfilePicker2();

		IWNewVersionPicker2 CreateNewVersionPicker2(IWDocumentProfile doc);

		IWDocumentProfile CreateDocumentProfile(string jsonProfile);
	}
}
