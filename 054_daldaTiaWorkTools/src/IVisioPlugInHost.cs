/*
 * Declares the Visio host's document events, from creation and opening through save, save-as,
 * close and canceled close, plus the application object, its ribbon, and per-document profile and
 * proxy lookups.
 */
namespace daldaTia.Work.Tools
{
	public interface IVisioPlugInHost
	{
		event WOfficeEventHandler DocumentCreated;
		event WOfficeEventHandler DocumentOpened;
		event WOfficeEventHandler BeforeDocumentSave;
		event WOfficeEventHandler BeforeDocumentSaveAs;
		event WOfficeEventHandler BeforeDocumentClose;
		event WOfficeEventHandler DocumentCloseCanceled;
		event WOfficeSaveAsEventHandler DocumentSaveAs;

		object VisioApplication { get; }

		IVisioRibbon VisioRibbon { get; }
		IWDocumentProfile GetWDocument(object oDcument);

		// Document Proxy methods...
		IVisioDocumentProxy GetDocumentProxy(object oDocument);
	}
}
