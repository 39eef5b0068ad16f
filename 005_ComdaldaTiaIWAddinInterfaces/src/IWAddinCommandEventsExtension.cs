/*
 * COM-visible set of events an add-in command can expose at document and command life-cycle
 * points. Simple notices get plain EventArgs. Document events get callback objects with writable
 * fields such as Cancel or _commandOpCallback. Checkin-path and refresh steps get
 * WorkSiteAddinCommandEventArgs. IWAddinCommandRaiseEventExtension holds the matching Fire_
 * methods that raise these events.
 */
using System;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("158391F2-8B00-4EC0-8B11-45C55D8319FB")]
	public interface IWAddinCommandEventsExtension
	{
		event OnCreateNewProfileHandler OnCreateNewProfile;
		event OnCreateNewVersionHandler OnCreateNewVersion;
		event OnEditProfileHandler OnEditProfile;
		event OnFileOpenHandler OnFileOpen;
		event BeforePrintDialogHandler BeforePrintDialog;
		event OnIManFileSaveHandler OnIManFileSave;
		event DocumentCloseSourcesHandler DocumentCloseSources;
		event BeforeLocalSaveAsHandler BeforeLocalSaveAs;
		event AfterLocalSaveAsHandler AfterLocalSaveAs;
		event MergeDocumentsHandler MergeDocuments;
		event DocumentBeforePrintCallbackHandler DocumentBeforePrint;
		event DocumentBeforeCloseCallbackHandler DocumentBeforeClose;
		event DocumentBeforeOpenCallbackHandler DocumentBeforeOpen;
		event DocumentBeforeSaveAsOptionsCallbackHandler DocumentBeforeSaveAsOptions;
		event DocumentBeforeAutoVersioningCallbackHandler DocumentBeforeAutoVersioning;
		event PreExecuteCallbackHandler CommandPreExecute;
		event ExecuteSucceededCallbackHandler CommandPostExecuteSucceeded;
		event ExecuteFailedCallbackHandler CommandPostExecuteFailed;
		event OnObjectsSelectedHandler CommandOnObjectsSelected;
		/// <summary>
		/// Uses the stock EventHandler, unlike its neighbours, so handlers receive only plain
		/// EventArgs.
		/// </summary>
		event EventHandler CommandPostOnCancel;
		event CommandOnRefreshCallbackHandler CommandOnRefresh;
		event ApplicationMenuPreChangeCallbackHandler ApplicationMenuPreChange;
		event ApplicationMenuPostChangeCallbackHandler ApplicationMenuPostChange;
		/// <summary>
		/// All three checkin-path events share WorkSiteAddinCommandEventArgs, so one handler method
		/// can serve each of them.
		/// </summary>
		event CommandPreGetFileCheckinPathCallbackHandler CommandPreGetFileCheckinPath;
		event CommandPostGetFileCheckinPathOnOKCallbackHandler CommandPostGetFileCheckinPathOnOK;
		event CommandPostGetFileCheckinPathOnCancelCallbackHandler CommandPostGetFileCheckinPathOnCancel;
	}
}
