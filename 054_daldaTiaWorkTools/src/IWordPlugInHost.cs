/*
 * Declares the Word host's document events, with compare and combine sharing one compare handler
 * type, plus InsertFooter and UpdateCustomDocumentProperties events, the application object, the
 * ribbon, and per-document profile and proxy lookups.
 */
namespace daldaTia.Work.Tools
{
	public interface IWordPlugInHost
	{
		event WOfficeEventHandler NewDocument;
		event WOfficeEventHandler DocumentOpen;
		event WOfficeEventHandler DocumentBeforeSave;
		event WOfficeEventHandler DocumentBeforeClose;
		event WOfficeEventHandler DocumentBeforePrint;
		event WDocumentCompareEventHandler DocumentCompare;
		event WDocumentCompareEventHandler DocumentCombine;
		event WOfficeSaveAsEventHandler DocumentSaveAs;

		object WordApplication { get; }

		IWordRibbon WordRibbon { get; }
		IWDocumentProfile GetWDocument(object oDocument);

		event WOfficeEventHandler InsertFooter;

		// Document Proxy methods...
		IWordDocumentProxy GetDocumentProxy(object oDocument);

		event WOfficeEventHandler UpdateCustomDocumentProperties;
	}
}
