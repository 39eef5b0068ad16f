/*
 * Handles the add-in's document workflow around the server: opening a file returned by the
 * compare/merge command, closing queued files on a timer, saving through `_fileSaveManager`,
 * writing footers and custom properties, resolving document profiles by path, checking server
 * connectivity, refreshing link data, and serving task pane callbacks. Most paths fetch a command
 * by ID, prepare it with `SetBaseInterface`, fill its properties and call `Execute`, then read its
 * status or result. Add-in files come from `GetOrAddWAddinFile`, and callers dispose their cached
 * Office document once done. The shared `ContextItems` collection passes values to commands; task
 * pane handlers add entries before running a command and remove them in `finally` blocks.
 */
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using WOptionsManager = Com.daldaTia.iwCommandUtilities.WOptionsManager;
using Com.daldaTia.WorkOfficeAddIn.Patcher;
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;
using daldaTia.Work.Tools;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.Work.Integration.Objects;
using Office = Microsoft.Office.Core;
using WPATCH = Com.daldaTia.WorkOfficeAddIn.Patcher;

namespace Com.daldaTia.WorkOfficeAddIn
{
	public partial class CommandsManager : StandardOleMarshalObject, IDisposable, IWAddinInterfaces.IWAddinCommon, IWTaskPanelActionHandler
	{
		#region Context Ref
		/// <returns>returns true then ThisAddin.cs OnOpenFile() event handler object will quit, means only change the active window caption and quit</returns>
		public virtual bool HandleOpenedSmartDocument(IWAddinFile wsActiveFile, ref IWCommandExecuteStatus execStatus, out IWAddinFile returnedFile)
		{
			// `returnValue` becomes true only through `OpenFile`. `returnedFile` is set only when
			// the command yields exactly one selected file.
			bool returnValue = false;
			returnedFile = null;
			// The compare/merge command is looked up and prepared first; its handler properties
			// must all be assigned before `Execute` runs.
			IWAddinBaseInterface3 bi = GetCommandByID("daldaTia.CompareMergeMailedFile", true);
			SetBaseInterface(ref bi, true, false);
			var fsCommand = bi as IWAddinFilesHandler; // can't be null
			fsCommand.IntegratedApplication = OfficeApplication;
			fsCommand.ApplicationObject = Application;
			fsCommand.ApplicationName = _APPLICATION_NAME;
			fsCommand.ContextItems = ContextItems;
			fsCommand.Options = ServerMgr.Options;
			fsCommand.ActiveFile = wsActiveFile;
			// A zero result is the only case in which the selected files are examined; any other
			// result goes straight to copying the status and updating the cache.
			var execCmdSts = fsCommand.Execute();
			if (execCmdSts == 0)
			{
				var collectionOfFilesSelected = fsCommand.SelectedFiles as WAddinFiles;
				// Zero or several selected files leave `returnedFile` null and the method returns
				// false.
				if (collectionOfFilesSelected != null && collectionOfFilesSelected.Count == 1)
				{
					returnedFile = collectionOfFilesSelected.ItemByIndex(0);
					// The path comparison ignores case. If the command hands back the active file
					// itself, no caption update or profile event occurs.
					if ((returnedFile != null) && String.Compare(wsActiveFile.FullName, returnedFile.FullName, StringComparison.CurrentCultureIgnoreCase) != 0)
					{
						bool execStatusUpdated = false;
						// `OpenFile` runs only for the new-smart-document operation; for any other
						// operation the different file still gets its caption and EditProfile
						// event.
						if (fsCommand.AttemptFileOperation == IWEnumAttemptFileOperation.WORK_FILE_OPERATION_NEW_SMARTDOCUMENT)
						{
							IWEnumAttemptFileOperation selectedCmd = IWEnumAttemptFileOperation.WORK_FILE_OPERATION_UNKNOWN;
							// The chosen operation travels through `ContextItems` as an integer.
							// If the entry is missing or cannot be converted, `selectedCmd` stays
							// UNKNOWN.
							var selItem = fsCommand.ContextItems.ObjectByName("daldaTia.SelectedCommand");
							if (selItem != null)
							{
								// will get invalid cast exception if selItem is null
								try
								{
									// `Convert.ChangeType` accepts a boxed number or a numeric
									// string; any other value throws, and the empty catch keeps
									// UNKNOWN.
									selectedCmd = (IWEnumAttemptFileOperation)Convert.ChangeType(selItem, typeof(Int32));
								}
								catch { }
							}
							returnValue = OpenFile(collectionOfFilesSelected.ItemByIndex(0), selectedCmd, ref execStatusUpdated);
						}

						// need to update the title with the new document name
						UpdateWindowCaption(returnedFile.Object, returnedFile.FullName, returnedFile.WDocument);

						// Note: explicitly trigger after EditProfile called since IsWorkSiteFile()
						//       is useless due to the temp. file or not existed file.
						RaiseCommandFiredEvent(returnedFile.WDocument, "daldaTia.EditProfile");
					}
				}
			}
			// The status is copied whatever `Execute` returned, so the caller also sees cancel and
			// failure results.
			execStatus = fsCommand.CommandExecuteStatus;

			// update or remove cached file manager
			UpdateGlobalCache(fsCommand);
			return returnValue;
		}

		/// <summary>
		/// Timer callback for files the application must close. The timer is stopped first so it
		/// does not fire again while files are being closed.
		/// </summary>
		private void OnRequestAppCloseFiles(object sender, EventArgs e)
		{
			_requestAppCloseFileTimer.Stop();
			// Entries pair a key with a file path in `Value`. Only paths that currently exist on
			// disk are closed, dropped from the MRU list and removed; other entries stay in the
			// collection.
			var enumerator = _aFilesNeed2CloseByApp.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// remove from internal list and in the mru list
				var toClose = enumerator.Current;
				if (FileUtil.FileExists(toClose.Value) == FileUtil.FileExistResult.fileExisted)
				{
					OfficeApplication.CloseFile(toClose.Value);
					OfficeApplication.RemoveFromFileMRU(toClose.Value, false);
					_aFilesNeed2CloseByApp.Remove(toClose.Key);

					// (re) get the enumerator again since we removed items
					enumerator = _aFilesNeed2CloseByApp.GetEnumerator();
				}
			}
		}
		#endregion

		#region Save To
		/// <summary>
		/// Passes null as the file, leaving the save manager to work out which file to save.
		/// </summary>
		public IWAddinFile SavenSyncTodaldaTia(ref bool Cancel)
		{
			return _fileSaveManager.SavenSyncTodaldaTia(null, ref Cancel);
		}

		/// <summary>
		/// Always shows UI and passes no export parameters. The CancelDefault value the save
		/// manager returns is discarded.
		/// </summary>
		public IWDocument SaveTodaldaTia(IWEnumSaveDisposition saveDispType, string destinationFolderID, ref bool Cancel)
		{
			var isUIVisible = true;
			var dummyCancelDefault = true;
			return _fileSaveManager.SaveTodaldaTia(null, null, saveDispType, isUIVisible, destinationFolderID, null, ref dummyCancelDefault, ref Cancel);
		}

		/// <summary>
		/// The caller's context items are merged into the shared `ContextItems` before the save.
		/// The shared items are then appended back into the caller's collection, so values produced
		/// during the save reach the caller.
		/// </summary>
		public IWDocument SaveTodaldaTia(IWContextItems contextItems, IWEnumSaveDisposition saveDispType, bool isUIVisible, string destinationFolderID, ref bool Cancel)
		{
			var dummyCancelDefault = true;
			if (contextItems != null)
			{
				ContextItems.Append(contextItems);
			}
			var iWDoc = _fileSaveManager.SaveTodaldaTia(null, null, saveDispType, isUIVisible, destinationFolderID, null, ref dummyCancelDefault, ref Cancel);
			if (contextItems != null)
			{
				contextItems.Append(ContextItems);
			}
			return iWDoc;
		}

		public virtual bool SaveTodaldaTia(IWAddinFile wCurrentFile, IWAddinSaveDocument wSave2Server, IWEnumSaveDisposition saveDispType, bool isUIVisible, string destinationFolderID, ref bool CancelDefault, ref bool Cancel)
		{
			return SaveTodaldaTia(wCurrentFile, wSave2Server, saveDispType, isUIVisible, destinationFolderID, null, ref CancelDefault, ref Cancel);
		}

		/// <summary>
		/// Returns true only when the save manager returns a document; in that case `OnFileUpdated`
		/// is raised with the Office object found by path.
		/// </summary>
		public virtual bool SaveTodaldaTia(IWAddinFile wCurrentFile, IWAddinSaveDocument wSave2Server, IWEnumSaveDisposition saveDispType,
										  bool isUIVisible, string destinationFolderID, IExportAsFixedFormatParams exportAsFixedFormatParameters,
										  ref bool CancelDefault, ref bool Cancel)
		{
			var wdoc = _fileSaveManager.SaveTodaldaTia(wCurrentFile, wSave2Server, saveDispType, isUIVisible, destinationFolderID,
													  exportAsFixedFormatParameters, ref CancelDefault, ref Cancel);
			if (wdoc != null)
			{
				// Without export parameters the event uses the saved document's `FilePath`. With a
				// fixed-format export it uses the full name of `wSave2Server`'s active file
				// instead.
				if (exportAsFixedFormatParameters == null)
				{
					OnFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(BaseOfficeAppPatcher.GetOfficeObjectByFileName(Application, wdoc.FilePath), wdoc.FilePath));
				}
				else
				{
					OnFileUpdated?.Invoke(this, new OfficeDocumentCallbackEventArgs(BaseOfficeAppPatcher.GetOfficeObjectByFileName(Application, wSave2Server.ActiveFile.FullName), wSave2Server.ActiveFile.FullName));
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Custom properties are written first, then the footer; only the footer result is
		/// returned.
		/// </summary>
		internal bool UpdateMetadata(IWDocument wDoc)
		{
			UpdateCustomDocumentProperties(wDoc.FilePath);
			return UpdateFooter(wDoc);
		}

		internal bool UpdateFooter(IWDocument wDoc)
		{
			return UpdateFooter(wDoc, false);
		}

		/// <summary>
		/// Runs the footer command without calling `SetBaseInterface`. Returns an empty string if
		/// the command is missing or does not succeed, and sets `Cancel` only on IW_CMD_CANCEL.
		/// </summary>
		protected virtual string GetFooterString(IWAddinFile wFile, out bool Cancel)
		{
			var MetadataString = string.Empty;
			Cancel = false;

			var wFooter = GetCommandByID("daldaTia.WorkSiteInsertFooter", false) as IWAddinFooter;
			if (wFooter != null)
			{
				wFooter.ActiveFile = wFile;
				wFooter.Execute();
				if (wFooter.CommandExecuteStatus == IWCommandExecuteStatus.IW_CMD_SUCCEED)
				{
					MetadataString = wFooter.FooterString;
				}
				if (wFooter.CommandExecuteStatus == IWCommandExecuteStatus.IW_CMD_CANCEL)
				{
					Cancel = true;
				}
			}
			return MetadataString;
		}

		/// <summary>
		/// Returns false without touching the document if the footer command is missing or is not
		/// an `IWAddinFooter`.
		/// </summary>
		protected virtual bool UpdateFooter(IWDocument wDoc, bool forceUpdate)
		{
			Log.TraceEnter();

			var ufc = GetCommandByID("daldaTia.WorkSiteInsertFooter", false);
			if (null == ufc)
			{
				Log.TraceExit("return: false");
				return false;
			}
			SetBaseInterface(ref ufc, true, false);
			var wFooter = ufc as IWAddinFooter;
			if (wFooter == null)
			{
				Log.TraceExit("return: false");
				return false;
			}

			// `forceUpdate` overrides the "footer/AutoInsert" option, which defaults to false when
			// unset.
			var footerAutoInserted = forceUpdate || WOptionsManager.GetOptionValueAsBoolean(WOptions, "footer", "AutoInsert", false);
			// Because `&&` binds tighter than `||`, this reads: offline virtual, or (no auto
			// insert and not online virtual). For example, AutoInsert false with `IsOnlineVirtual`
			// true continues, and the existing footer is then updated rather than auto-inserted.
			if (wDoc.IsOfflineVirtual || !footerAutoInserted && !wDoc.IsOnlineVirtual)
			{
				Log.TraceExit("return: false");
				return false;
			}

			var returnResult = false;
			var wAddinDoc = GetOrAddWAddinFile(null, wDoc.FilePath);
			wFooter.ActiveFile = wAddinDoc;
			wFooter.Execute();
			if (wFooter.CommandExecuteStatus == IWCommandExecuteStatus.IW_CMD_SUCCEED && wAddinDoc.Object != null)
			{
				// The `using` block releases the COM wrapper. `AutoFooter` inserts the footer
				// string, while `UpdateFooter` refreshes an existing footer.
				using (var officeDoc = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(wAddinDoc.Object, Application))
				{
					if (officeDoc != null)
					{
						returnResult = footerAutoInserted ? officeDoc.AutoFooter(wFooter.FooterString) : officeDoc.UpdateFooter(wFooter.FooterString);
					}
				}
			}

			(wAddinDoc as IWAddinFileCache)?.DisposeCachedOfficeDocument();

			// The cached Office document has been disposed before this point, whether or not the
			// footer was written.
			Log.TraceExit($"return: {returnResult}");
			return returnResult;
		}
		#endregion

		#region Utility
		/// <summary>
		/// Reads the cached file manager's last active file instead of resolving the active window
		/// again.
		/// </summary>
		public IWAddinFile GetActiveDocument4View()
		{
			// return in-memory cache info to reflect the content shown on Task Pane.
			return _wCachedFileManager.WLastActiveAddinFile;
		}

		/// <summary>
		/// `wFile` is replaced only when it is null or lacks a full name or path; a complete
		/// `wFile` is returned unchanged.
		/// </summary>
		public virtual void GetActiveDocument4WAddinFile(IWOptions wOptions, ref IWAddinFile wFile, bool addCache = false)
		{
			Log.TraceEnter();

			if (wFile == null || String.IsNullOrEmpty(wFile.FullName) || String.IsNullOrEmpty(wFile.Path))
			{
				wFile = GetOrAddWAddinFile(null, string.Empty, addCache);
			}

			Log.TraceExit();
		}

		public virtual IWDocument GetWDocumentByPath(string strDocumentFullName)
		{
			return GetWDocumentByPath(strDocumentFullName, false);
		}

		/// <summary>
		/// External files give null. With `checkWorkDrive`, a work drive file with a drive profile
		/// returns that profile. Otherwise the add-in file's `WDocument` is used, and each branch
		/// disposes the cached Office document.
		/// </summary>
		public virtual IWDocument GetWDocumentByPath(string strDocumentFullName, bool checkWorkDrive)
		{
			Log.TraceEnter();
			IWDocument oWDocument = null;

			var addinFile = GetOrAddWAddinFile(null, strDocumentFullName, true);
			if (addinFile != null)
			{
				if (addinFile.FileType == EnumFileType.IW_EXTERNALFILE)
				{
					(addinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();

					Log.TraceExit("return null : not supported type.");
					return null;
				}

				if (checkWorkDrive && addinFile.FileType == EnumFileType.IW_WORKDRIVEFILE)
				{
					if (addinFile.DriveDocument?.DocumentProfile != null)
					{
						Log.TraceExit($"Return {addinFile.DriveDocument.DocumentProfile.ID}");
						(addinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();

						return addinFile.DriveDocument.DocumentProfile;
					}
				}

				// If no profile was obtained but the file exists on disk, `GetOnlineDocument`
				// makes a forced fresh lookup.
				oWDocument = addinFile?.WDocument;
				(addinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
			}

			// fallback to new impl if the document is still not retrieved/parsed
			if (oWDocument == null && FileUtil.FileExists(strDocumentFullName) == FileUtil.FileExistResult.fileExisted)
				oWDocument = GetOnlineDocument(strDocumentFullName);

			Log.TraceExit($"Return {oWDocument?.ID}.");
			return oWDocument;
		}

		/// <summary>
		/// This method de-associate wOffice object from a local file - in order to
		/// create a new wOffice object for it.
		/// This method is mainly used for work drive file, where other users can update attributes of this file.
		/// we con't just call DocProfileManager.ParseDocumentProfiles because wOffice will
		/// use the internal cache and returns us the outdated wOffice object. We need to forcely
		/// request the wOffice Object for this file.
		/// </summary>
		public IWDocument GetOnlineDocument(string strDocumentFullName)
		{
			// An empty path returns null before any tracing or cache removal.
			if (String.IsNullOrEmpty(strDocumentFullName))
				return null;

			Log.TraceEnter();

			RemoveCachedFile(strDocumentFullName);

			var attemptOpt = IWEnumAttemptFileOperation.WORK_FILE_OPERATION_AUTO;
			// The "GetWDocumentFromPath" action fills `addinFiles`; only a single result is used,
			// and zero or several results yield null.
			OnCommandAction("GetWDocumentFromPath", strDocumentFullName, false, ref attemptOpt, out IWAddinFiles addinFiles, out object _);

			IWDocument resultWDoc = null;
			if (addinFiles != null && addinFiles.Count == 1)
			{
				var wAddinFile = addinFiles.ItemByIndex(0);
				if (wAddinFile != null)
					resultWDoc = wAddinFile.WDocument;
			}

			Log.TraceExit();
			return resultWDoc;
		}

		public bool UpdateWindowCaption(object objDocument, string fileName)
		{
			return UpdateWindowCaption(objDocument, fileName, null, string.Empty, false);
		}

		public bool UpdateWindowCaption(object objDocument, string fileName, IWDocument wDoc)
		{
			return UpdateWindowCaption(objDocument, fileName, wDoc, string.Empty, false);
		}
		/// <summary>
		/// Update window caption of the active window/docs
		/// </summary>
		/// <param name="caption">If caller has the info, passing it in will avoid 
		/// additional database access.</param>
		public bool UpdateWindowCaption(object objDocument, string fileName, IWDocument wDoc, string caption, bool bClose)
		{
			UpdateCustomDocumentProperties(fileName);

			if (string.IsNullOrEmpty(caption))
			{
				// this will cause the extra database access
				caption = GetFileCaption(fileName, objDocument, true);
			}

			return BaseOfficeAppPatcher.UpdateWindowCaption(Application, objDocument, fileName, caption, bClose);
		}
		#endregion

		#region Custom Document Properties
		/// <summary>
		/// Only cached Office documents that are `IWWordDocument` get property updates. Exceptions
		/// are logged and not rethrown, so callers such as caption updates carry on.
		/// </summary>
		protected virtual void UpdateCustomDocumentProperties(string fileName)
		{
			try
			{
				// some functions are using custom property
				var wAddinFile = GetOrAddWAddinFile(null, fileName);
				var doc = wAddinFile?.WDocument;
				// Note: once cached, this UpdateCustomDocumentProperties function should not require wDoc parameter.
				if (doc != null)
				{
					var wDocFile = (wAddinFile as IWAddinFileCache).CachedOfficeDocument as IWWordDocument;
					if (wDocFile != null)
					{
						var args = new WOfficeEventArgs
						{
							DocumentProfile = WDocumentProfile.Parse(doc),
							OfficeDocument = wAddinFile.Object,
							ServerName = doc.Server?.Display_name
						};
						// A plugin host can veto the write by setting `Cancel` on the arguments.
						WPlugInHost.ThisHost?.OnAction(WordPlugInHost.SupportedActions.UpdateCustomDocumentProperties, args);
						if (!args.Cancel)
						{
							wDocFile.UpdateCustomDocumentProperties(doc);
						}
					}
				}
				(wAddinFile as IWAddinFileCache)?.DisposeCachedOfficeDocument();
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.DALDATIALOCAL, ex, "UpdateCustomDocumentProperties - " + fileName);
			}
		}
		#endregion

		#region Diagnostic
		/// <summary>
		/// Uses the file's own server, or the preferred server when there is none. Mail file
		/// properties are removed for the logged-in user's email; failures are only logged.
		/// </summary>
		internal void RemoveSmartDocumentTag(IWAddinFile wAddinFile)
		{
			try
			{
				var iWDaldaTiaServer = wAddinFile?.WDocument?.Server;
				if (iWDaldaTiaServer == null)
				{
					iWDaldaTiaServer = ServerMgr.PreferredServer;
				}
				if (iWDaldaTiaServer != null)
				{
					var imanUser = iWDaldaTiaServer.RestService.LoginUser;

					if (imanUser != null)
					{
						WPATCH.BaseOfficeAppPatcher.RemoveWMailFileProperties(Application, wAddinFile?.Object, imanUser.email);
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.DALDATIADESKTOP, ex);
			}
		}

		// default with canRefreshUI = true because user can see it.
		// caller should be careful setting it true for other cases.
		public bool IsServerReachable(IWDaldaTiaServer imanServer, bool canRefreshUI = true, bool refreshToken = true)
		{
			if (IsServerConnect(imanServer, canRefreshUI, refreshToken))
				return true;

			// checking reachable
			if (imanServer == null)
				imanServer = ServerMgr.PreferredServer;

			if (imanServer == null)
				return false;

			return imanServer.IsReachable;
		}

		/// <summary>
		/// An already connected server returns true at once. When `refreshToken` is set and the
		/// last status is not NotReachable, a connect is attempted. The result is true only in
		/// cloud mode, so `refreshToken` false gives false for any unconnected server.
		/// </summary>
		public bool IsServerConnect(IWDaldaTiaServer imanServer, bool canRefreshUI = true, bool refreshToken = true)
		{
			if (imanServer == null)
				imanServer = ServerMgr.PreferredServer;

			// checking reachable
			if (imanServer == null)
				return false;

			if (imanServer.Connected)
				return true;

			if (refreshToken && imanServer.LastReachableStatus != IWServerReachableStatus.NotReachable)
				SnapConnect(imanServer);

			return refreshToken && imanServer.IsConnected == IWEnumConnectionMode.IW_CONNECTION_MODE_CLOUD;
		}
		#endregion

		#region Link methods
		/// <summary>
		/// Acts only on compound files that carry a link. The link stream XML is rebuilt from the
		/// Office object and compared with the stored one, ignoring case.
		/// </summary>
		public void UpdateLinkStreamInfo(IWDocument wDoc, object objOfficeDocument, string fullName)
		{
			if (wDoc == null)
			{
				wDoc = GetWDocumentFromObject(objOfficeDocument, fullName, true);
			}

			if (wDoc?.HasWorkSiteLink == true && wDoc.IsCompoundFile)
			{
				var oldStreamXml = wDoc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value;
				var newStreamXml = WPATCH.BaseOfficeAppPatcher.BuilddaldaTiaStream(Application, objOfficeDocument, fullName, oldStreamXml);
				// The profile is written and the cache entry dropped only when the XML changed, so
				// the next lookup reads the new profile. Two null values compare equal and cause
				// no write.
				if (String.Compare(oldStreamXml, newStreamXml, StringComparison.OrdinalIgnoreCase) != 0)
				{
					wDoc.AdditionalProperties.ItemByName("daldaTiaLink").Value = newStreamXml;

					WDocProfileManager.WriteDocumentProfile(wDoc, wDoc.FilePath);
					RemoveCachedFile(wDoc.FilePath);
				}
			}
		}

		/// <summary>
		/// Same flow as the overload above, but the stream is built from the cached Office
		/// document's native object.
		/// </summary>
		public void UpdateLinkStreamInfo(IWAddinFile wAddinFile)
		{
			var doc = wAddinFile?.WDocument;
			if (doc == null)
			{
				doc = GetWDocumentFromObject(wAddinFile?.Object, wAddinFile?.FullName, true);
			}

			if (doc?.HasWorkSiteLink == true && doc.IsCompoundFile)
			{
				var oldStreamXml = doc.AdditionalProperties?.ItemByName("daldaTiaLink")?.Value;
				var newStreamXml = WPATCH.BaseOfficeAppPatcher.BuilddaldaTiaStream(Application, ((wAddinFile as IWAddinFileCache)?.CachedOfficeDocument)?.NativeObject,
																				  wAddinFile?.FullName, oldStreamXml);
				if (String.Compare(oldStreamXml, newStreamXml, StringComparison.OrdinalIgnoreCase) != 0)
				{
					doc.AdditionalProperties.ItemByName("daldaTiaLink").Value = newStreamXml;

					WDocProfileManager.WriteDocumentProfile(doc, doc.FilePath);
					RemoveCachedFile(doc.FilePath);
				}
			}
		}

		/// <summary>
		/// Does nothing when OLE linking is disabled or there is no document.
		/// </summary>
		public void UpdateLinkContentType(IWDocument wDoc, object objOfficeDoc, string fullName)
		{
			if (wDoc == null || WOfficeSettings.OleLinking.FeatureEnabled == false)
			{
				return;
			}

			IWOleLinkHandler ole = null;
			// Without an Office object, the open document is found by its full name; if it is not
			// open or cannot handle OLE links, nothing is done.
			if (objOfficeDoc == null)
			{
				OfficeApplication.IsFileOpened(fullName, out IWIntegratedDocument wd);
				ole = wd as IWOleLinkHandler;
			}
			else
			{
				ole = WOfficeDocumentFactory.CreateOleLinkHandlerByNativeObjects(objOfficeDoc, Application);
			}
			if (ole != null)
			{
				bool docTypeUpdated;
				// A document with at least one counted link is marked as an OLE link document; any
				// other document is marked normal. The profile is written only if the type
				// actually changed.
				if (ole.ContainsOleLink(wDoc, out IWOleLinkCounts olc) == true && olc.TotalDaldatiaLinks() > 0)
				{
					docTypeUpdated = wDoc.SetAsWorkOleLinkDocument();
				}
				else
				{
					docTypeUpdated = wDoc.SetAsNormalDocument();
				}
				if (docTypeUpdated)
				{
					WDocProfileManager.WriteDocumentProfile(wDoc, wDoc.FilePath);
				}
				(ole as IDisposable)?.Dispose();
			}
		}
		/// <summary>
		/// Runs the link map command silently. `IsUIVisible` is cleared before `SetBaseInterface`
		/// prepares the command.
		/// </summary>
		public void UpdateLinkMap(IWAddinFile addinFile)
		{
			if (WOfficeSettings.OleLinking.FeatureEnabled == false)
			{
				return;
			}

			IWAddinBaseInterface3 bi = GetCommandByID("daldaTia.AddinUpdateLinkmap", true);
			if (bi == null)
			{
				Log.TraceExit();
				return;
			}

			bi.IsUIVisible = false;
			SetBaseInterface(ref bi, true, false);
			// The handler properties are set only when the command implements
			// `IWAddinFileHandler`; otherwise nothing runs.
			if (bi is IWAddinFileHandler plCmd)
			{
				plCmd.ActiveFile = addinFile;
				plCmd.IntegratedApplication = OfficeApplication;
				plCmd.ApplicationName = ApplicationName;
				plCmd.ApplicationObject = Application;
				plCmd.ContextItems = ContextItems;
				plCmd.Execute();
			}

		}
		#endregion

		#region TaskPane action
		public void ActivateDaldaTiaTab(string controlID)
		{
			// activate the ribbon since it might be minimized
			_ribbon.ActivateTab(controlID);
		}

		/// <summary>
		/// The selected object ID and task panel flag are visible only during the action; `finally`
		/// removes them even if the action throws.
		/// </summary>
		public void TaskPanelOpen(string documentID)
		{
			ContextItems.Add("daldaTia.SelectedWObject", documentID);
			ContextItems.Add("daldaTia.CallFromTaskPanel", true);
			try
			{
				TaskPanelAction(nameof(TaskPanelOpen));
			}
			finally
			{
				ContextItems.RemoveByName("daldaTia.SelectedWObject");
				ContextItems.RemoveByName("daldaTia.CallFromTaskPanel");
			}
		}

		/// <summary>
		/// The revised document is the active one. The original comes from the JSON profile or,
		/// failing that, from the document ID, and either profile may be null.
		/// </summary>
		public void TaskPanelCompare(string documentID, string profile)
		{
			Log.TraceEnter();
			IWAddinFile wAddinFile = null;

			try
			{
				GetActiveDocument4WAddinFile(WOptions, ref wAddinFile);
				var destDoc = wAddinFile.WDocument;
				//Pass Destination document in COntextItems 
				ContextItems.Add("daldaTia.Compare.RevisedDocument", destDoc);
				ContextItems.Add("daldaTia.NoVersionPrompts", true);

				// profile passing from UD has different format from common DocProfile.json
				var jsonCmd = (IWAddinJSONProfile)GetNonStandardCommand("IWDocumentFromJSONProfile");
				var wSource = jsonCmd.GetIWDocumentFromJSON(profile);

				// may no profile passing
				if (wSource == null && !String.IsNullOrEmpty(documentID))
				{
					wSource = WDocumentManager.GetPartialDocumentInfoFromID(documentID);
				}
				var originalProfile = wSource != null ? WDocumentProfile.Parse(wSource) : null;
				ContextItems.Add("daldaTia.Compare.OriginalDocument", wSource);
				var destProfile = destDoc != null ? WDocumentProfile.Parse(destDoc) : null;
				OnCompareAction(nameof(TaskPanelCompare), originalProfile, destProfile);
			}
			finally
			{
				(wAddinFile as IWAddinFileCache)?.Dispose();

				ContextItems.RemoveByName("daldaTia.NoVersionPrompts");
				ContextItems.RemoveByName("daldaTia.Compare.OriginalDocument");
				ContextItems.RemoveByName("daldaTia.Compare.RevisedDocument");
			}
			Log.TraceExit();
		}

		/// <summary>
		/// Aborts for missing or work drive files. The edited profile is written through the UD
		/// command.
		/// </summary>
		public void TaskPanelEditProfile(string profile, string checkout_info, string workspace_info)
		{
			IWAddinFile wAddinFile = null;
			try
			{
				GetActiveDocument4WAddinFile(WOptions, ref wAddinFile);
				if (wAddinFile == null || (wAddinFile.FileType ==  EnumFileType.IW_WORKDRIVEFILE))
				{
					Log.Debug($"abort, reason: null add-in file object or not supported file type ({wAddinFile?.FileType})");
					return;
				}
				var filePath = wAddinFile.FullName;
				var docFromUD = ((IWAddinProfileUpdater)GetNonStandardCommand(nameof(WConstants.UDCommands.WriteEditedProfile)))
									.UpdateProfile(wAddinFile.FullName, profile, checkout_info, workspace_info);

				// The saved notification and caption update happen only when the returned profile
				// has a description. The footer fields are refreshed in every non-aborted case,
				// without clearing the dirty flag.
				if ((null != docFromUD) && !String.IsNullOrEmpty(docFromUD.Description))
				{
					WPlugInHost.ThisHost?.OnNotify(WPlugInHost.SupportedNotifications.DocumentSaved, new WNotificationArgs
					{
						DocumentProfile = WDocumentProfile.Parse(docFromUD),
						ServerName = docFromUD.Server?.Display_name
					});
					UpdateWindowCaption(null, filePath, docFromUD);
				}
				UpdateExistingFieldsInFooter(wAddinFile.FullName, wAddinFile, false);
			}
			catch (Exception ex)
			{
				// Errors are logged and then shown in a themed error box instead of propagating.
				WProdCloudLog.PublishException(ExceptionType.DALDATIALOCAL, ex, nameof(TaskPanelEditProfile));
				string msg = string.Format(LocalizableResources.ERROR_WORKSITEACTION, "EditProfile");
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(msg, ex);
				}
			}
			finally
			{
				(wAddinFile as IWAddinFileCache)?.Dispose();
			}
		}

		/// <summary>
		/// Only Word documents are touched. The footer string comes from the footer command; a
		/// cancel or an empty string leaves the document unchanged.
		/// </summary>
		public void UpdateExistingFieldsInFooter(string filePath, IWAddinFile addinFile , bool bClearDirtyFlag)
		{
			using (var officeDoc = OfficeApplication?.GetOfficeDocument(filePath, false))
			{
				if (officeDoc is IWWordDocument wd)
				{
					// may call save after import and that resets the state
					var oldSaved = officeDoc.Saved;
					var footerString = GetFooterString(addinFile, out bool Cancel);
					if (!Cancel && !String.IsNullOrEmpty(footerString))
					{
						UpdateCustomDocumentProperties(filePath);
						wd.UpdatedaldaTiaFooterFields(footerString);
						// Resets the dirty flag only if it was clean before and became dirty
						// through this update. For example, Saved true before and false after,
						// with `bClearDirtyFlag` set, becomes true again; an already dirty
						// document stays dirty.
						if (bClearDirtyFlag && !officeDoc.Saved && oldSaved)
						{
							officeDoc.Saved = true;
						}
					}
				}
			}
		}
		public void TaskPanelNavigate(string start_object)
		{
		}

		/// <summary>
		/// The selection in the active Office application is replaced with the given clauses text.
		/// </summary>
		public void TaskPanelReplaceClauses(string clauses)
		{
			WPATCH.BaseOfficeAppPatcher.ReplaceSelectedContents(Application, clauses);
		}

		/// <summary>
		/// Runs a control ID through `OnMSOfficeAction` with an UNKNOWN operation and discards its
		/// outputs.
		/// </summary>
		private void TaskPanelAction(string controlId)
		{
			var attemptOpt = IWEnumAttemptFileOperation.WORK_FILE_OPERATION_UNKNOWN;
			var cancelDefault = true;
			OnMSOfficeAction(controlId, false, ref attemptOpt, out IWAddinFiles _, out object _, ref cancelDefault);
		}
		#endregion // TaskPanelAction
	}
}
