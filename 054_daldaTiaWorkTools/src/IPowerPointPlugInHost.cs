/*
 * Declares what a PowerPoint host offers plug-ins: presentation events from creation through save,
 * close, print, compare and save-as, the application object, its ribbon, and lookups from a
 * presentation object to its document profile or proxy.
 */
namespace daldaTia.Work.Tools
{
	public interface IPowerPointPlugInHost
	{
		event WOfficeEventHandler AfterNewPresentation;
		event WOfficeEventHandler PresentationOpen;
		event WOfficeEventHandler PresentationBeforeSave;
		event WOfficeEventHandler PresentationSave;

		event WOfficeEventHandler PresentationBeforeClose;
		event WOfficeEventHandler PresentationClose;
		event WOfficeEventHandler PresentationCloseFinal;
		event WOfficeEventHandler PresentationPrint;
		event WDocumentCompareEventHandler PresentationCompare;
		event WOfficeSaveAsEventHandler PresentationSaveAs;

		object PowerPointApplication { get; }

		IPowerPointRibbon PowerPointRibbon { get; }
		IWDocumentProfile GetWDocument(object oPresentation);

		// Document Proxy methods...
		IPowerPointDocumentProxy GetDocumentProxy(object oPresentation);
	}
}
