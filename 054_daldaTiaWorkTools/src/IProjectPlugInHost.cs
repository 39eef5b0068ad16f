/*
 * Declares the Project host's events, application object, ribbon, and per-project profile and
 * proxy lookups; after-save and before-save use the save-as handler type, and the rest use the
 * plain Office handler.
 */
namespace daldaTia.Work.Tools
{
	public interface IProjectPlugInHost
	{
		event WOfficeEventHandler NewProject;
		event WOfficeEventHandler ProjectOpen;
		event WOfficeSaveAsEventHandler ProjectAfterSave;
		event WOfficeEventHandler ProjectBeforeClose;
		event WOfficeEventHandler ProjectBeforePrint;
		event WOfficeSaveAsEventHandler ProjectBeforeSave;

		object ProjectApplication { get; }

		IProjectRibbon ProjectRibbon { get; }
		IWDocumentProfile GetWDocument(object oProject);

		// Document Proxy methods...
		IProjectDocumentProxy GetDocumentProxy(object oProject);
	}
}
