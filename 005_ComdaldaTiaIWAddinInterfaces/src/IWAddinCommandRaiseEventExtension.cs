/*
 * Lists the Fire_ methods that raise each event of IWAddinCommandEventsExtension, and is hidden
 * from COM. Many return results by reference: Cancel flags, IWEnumCallbackStatusType statuses, a
 * new file name, or a selection that may be replaced. The CommandPostExecuteSucceeded overloads
 * differ only in their out value. The caller picks an overload by what it needs back: nothing, a
 * base command, an ArrayList of commands, or a task config file string.
 */
using System.Collections;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(false)]
	public interface IWAddinCommandRaiseEventExtension
	{
        void Fire_OnCreateNewProfile(object objImportCmd);

        void Fire_OnCreateNewVersion(object objNewVersionCmd);

        void Fire_OnEditProfile(object objEditProfileCmd);

        void Fire_OnFileOpen(object objDocOpenDlg);

        void Fire_BeforePrintDialog();

        void Fire_OnIManFileSave(object objIManFileSaveCmd);

        void Fire_DocumentCloseSources(object objDocumentToCloseSources);

        void Fire_BeforeLocalSaveAs(object objDocumentToSave);

        void Fire_AfterLocalSaveAs(object objDocument);

        /// <summary>
        /// Cancel is by reference so the implementation can report cancellation back; the
        /// compare-merge option arrives as a bare int.
        /// </summary>
        void Fire_MergeDocuments(object objCurrentDocument, string strSelectedDocumentFileName, int intCompareMergeOption, ref bool Cancel);

        void Fire_DocumentBeforePrint(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback);

        void Fire_DocumentBeforeClose(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType cmdOpCallback);

        /// <summary>
        /// newFileFullName and Cancel are both by reference, matching the writable FileName and
        /// Cancel fields of WorkSiteDocumentAutoVersioningCallback.
        /// </summary>
        void Fire_DocumentBeforeAutoVersioning(object File, IWOptions wsOptions, IWContextItems wContext, ref string newFileFullName, ref bool Cancel);

        void Fire_DocumentBeforeOpen(string FileName, IWOptions wsOptions, IWContextItems wContext, ref bool Cancel);

        void Fire_DocumentBeforeSaveAsOptions(object File, IWOptions wsOptions, IWContextItems wContext, ref IWEnumCallbackStatusType commandStatusType);

        void Fire_ApplicationMenuPreChange();

        void Fire_ApplicationMenuPostChange();

		void Fire_CommandPreExecute(IWCommand wCmdInterface, ref object UI, ref IWEnumCallbackStatusType callbackStatus);

		void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus);

		void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out IWCommand baseObject);

		void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out ArrayList cmdList);

		void Fire_CommandPostExecuteSucceeded(IWCommand wCmdInterface, ref IWEnumCallbackStatusType callbackStatus, out string taskConfigFile);

		/// <summary>
		/// Takes the exception that failed the command, plus the UI object and status by reference.
		/// </summary>
		void Fire_CommandPostExecuteFailed(IWCommand wCmdInterface, System.Exception e, ref object objUI, ref IWEnumCallbackStatusType callbackStatus);

		void Fire_CommandOnObjectsSelected(IWCommand wCmdInterface, ref object UI, ref ArrayList selectedObjects, ref IWEnumCallbackStatusType callbackStatus);

		/// <summary>
		/// Same as Fire_CommandOnObjectsSelected but with an IWObjects collection instead of an
		/// ArrayList; both pass the selection by reference so it can be replaced.
		/// </summary>
		void Fire_CommandOnObjectsSelected2(IWCommand wCmdInterface, ref object UI, ref IWObjects selectedWObjects, ref IWEnumCallbackStatusType callbackStatus);

		void Fire_CommandPostOnCancel(IWCommand wCmdInterface);

        void Fire_CommandOnRefresh(IWCommand wCmdInterface);

		void Fire_CommandPreGetFileCheckinPath(IWCommand wCmdInterface);

		void Fire_CommandPostGetFileCheckinPathOnOK(IWCommand wCmdInterface);

		void Fire_CommandPostGetFileCheckinPathOnCancel(IWCommand wCmdInterface);

	}
}
