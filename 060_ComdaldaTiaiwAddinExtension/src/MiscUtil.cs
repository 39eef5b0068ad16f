/*
 * Helps add-in commands that open, link and inspect server documents from inside Office
 * applications. It maps command ID strings to IWEnumAttemptFileOperation values and those values
 * to display text, and it picks per-application open option lists and file filters. It runs inner
 * commands for an outer add-in command and copies their status and context items back through
 * UpdateCommandCommonPropertiesPostExecute, which is why the "daldaTia.SelectedWObject" result is
 * read and then removed before that call. It also resolves the active Office document into an
 * IWAddinFile and finds a document on the drive or in the Recent folder, downloading the latest
 * content when needed. The only state it keeps is the per-application filter cache, which is
 * rebuilt when the server changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.Versioning;

using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Integration.Objects;

using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

using WOptionsManager = daldaTia.iwObjects.WOptionsManager;

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// Add-in extension Util class
	/// </summary>
	/// <remarks>
	/// This class holds operations to be done before or after the actual command execution and can instantiate and execute preset commands.
	/// </remarks>
	internal class MiscUtil
	{
        #region Private Methods

        #region INTERNAL METHODS FOR FILE LINK
        /// <summary>
        /// Caller-supplied text always wins. Otherwise only iwLinkLatestThisVersion gets the "this
        /// version" text, and every other value, including Other and Undefined, gets the "latest"
        /// text.
        /// </summary>
        internal string GetFileLinkCommandText(IWEnumAttemptFileOperation enumOpen, string wText)
		{
			if (!string.IsNullOrEmpty(wText))
			{
				return wText;
			}
			else
			{
				if (enumOpen == IWEnumAttemptFileOperation.iwLinkLatestThisVersion)
				{
					return LocalizableResources.IDS_THIS_VERSION;
				}

				//finally return the default "Latest"
				return LocalizableResources.IDS_LATEST;
			}
		}

        /// <summary>
        /// Matching ignores case, and null, empty or unknown IDs fall back to Other. That fallback
        /// is the same value an explicit "Other" returns, so callers cannot tell the two apart.
        /// </summary>
        internal IWEnumAttemptFileOperation GetFileLinkTypeFromString(string cmdID)
		{
			if (!string.IsNullOrEmpty(cmdID))
			{
				if (string.Compare(cmdID, IWEnumAttemptFileOperation.iwLinkLatestVersion.ToString(), StringComparison.OrdinalIgnoreCase) == 0
					|| cmdID.ToLowerInvariant() == "iwLinkLatestVersion".ToLowerInvariant())
				{
					return IWEnumAttemptFileOperation.iwLinkLatestVersion;
				}
				// Besides the enum name, the shorter alias "iwLinkThisVersion" is accepted. For
				// example, "IWLINKTHISVERSION" lowercases to match it and returns
				// iwLinkLatestThisVersion.
				if (string.Compare(cmdID, IWEnumAttemptFileOperation.iwLinkLatestThisVersion.ToString(), StringComparison.OrdinalIgnoreCase) == 0 
					|| cmdID.ToLowerInvariant() == "iwLinkThisVersion".ToLowerInvariant())
				{
					return IWEnumAttemptFileOperation.iwLinkLatestThisVersion;
				}
				if (string.Compare(cmdID, IWEnumAttemptFileOperation.Other.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
				{
					return IWEnumAttemptFileOperation.Other;
				}
			}

			//finally return the default link
			return IWEnumAttemptFileOperation.Other;
		}
		#endregion

		#region INTERNAL METHODS FOR FILE OPEN
		/// <summary>
		/// Explicit text wins. The switch names seven specific open operations, and any other
		/// value, such as fileOpenLocal or Undefined, gets the generic IDS_OPEN_CMD1 text.
		/// </summary>
		internal string GetFileOpenCommandText(IWEnumAttemptFileOperation enumOpen, string wText)
		{
			if (!string.IsNullOrEmpty(wText))
			{
				return wText;
			}
			else
			{
				switch (enumOpen)
				{
					case IWEnumAttemptFileOperation.fileOpenLatestVersion:
						return LocalizableResources.IDS_OPEN_CMD2;
					case IWEnumAttemptFileOperation.fileOpenLatestNrlOfficeVersion:
						return LocalizableResources.IDS_OPEN_CMD3;
					case IWEnumAttemptFileOperation.fileOpenLatestThisVersion:
						return LocalizableResources.IDS_OPEN_CMD4;
					case IWEnumAttemptFileOperation.fileOpenLatestOfficeVersion:
						return LocalizableResources.IDS_OPEN_CMD5;
					case IWEnumAttemptFileOperation.fileOpenLatestAsReadOnly:
						return LocalizableResources.IDS_OPEN_CMD6;
					case IWEnumAttemptFileOperation.fileOpenLatestNrlAsReadOnly:
						return LocalizableResources.IDS_OPEN_CMD7;
					case IWEnumAttemptFileOperation.fileOpenSpecificVersion:
						return LocalizableResources.IDS_OPEN_CMD8;
					default:
						return LocalizableResources.IDS_OPEN_CMD1;
				}
			}

		}
		/// <summary>
		/// The application name is lowercased and tested by substring in a fixed order, and the
		/// first match picks the option key. For example, "Microsoft Word" gives wordOpen and
		/// "Microsoft Project" gives pjOpen. A name that matches none keeps DefaultOpen. Null or
		/// empty options return null before any lookup.
		/// </summary>
		internal IWOptionKeys GetFileOpenCommandlist(IWOptions wOptions, string applicationName)
		{
			if (wOptions == null || wOptions.Count == 0)
			{
				return null;
			}

			//find the option with the name
			string optionKey = "DefaultOpen";
			if (!string.IsNullOrEmpty(applicationName))
			{
				if (applicationName.ToLowerInvariant().Contains("word"))
				{
					optionKey = "wordOpen";
				}
				else if (applicationName.ToLowerInvariant().Contains("visio"))
				{
					optionKey = "visioOpen";
				}
				else if (applicationName.ToLowerInvariant().Contains("powerpoint"))
				{
					optionKey = "pptOpen";
				}
				else if (applicationName.ToLowerInvariant().Contains("excel"))
				{
					optionKey = "excelOpen";
				}
				else if (applicationName.ToLowerInvariant().Contains("project"))
				{
					optionKey = "pjOpen";
				}
			}

			// The as-cast passes null to GetOptionList when wOptions is an IWOptions
			// implementation other than WOptions.
			var option = WOptionsManager.GetOptionList(wOptions as WOptions, optionKey);
			// This is the fallback chain. PowerPoint tries pptOpen, then powerpointOpen, then
			// DefaultOpen, and other applications try their own key, then DefaultOpen. The result
			// can still be null if DefaultOpen is absent too.
			if (option == null)
			{
				//if PowerPoint, the option key maybe powerpointOpen
				if (!string.IsNullOrEmpty(applicationName) && applicationName.ToLowerInvariant().Contains("powerpoint"))
				{
					optionKey = "powerpointOpen";
					option = WOptionsManager.GetOptionList(wOptions as WOptions, optionKey);
				}
				if (option == null)
				{
					option = WOptionsManager.GetOptionList(wOptions as WOptions, "DefaultOpen");
				}
			}
			return option;
		}
		/// <summary>
		/// Null or empty IDs give fileOpenLocal. A non-empty ID that fails both the exact parse and
		/// the lowercase comparisons gives Undefined.
		/// </summary>
		internal IWEnumAttemptFileOperation GetFileOpenTypeFromString(string cmdID)
		{
			if (!string.IsNullOrEmpty(cmdID))
			{
				//First try to parse each value in the enum and if it fails resort to ToLowerInvariant check. Excel passes us the enum as a string so we can't rely on that all the time. Under new server guidelines Excel may not send us this string enum any more
				try
				{
					// Enum.Parse is case-sensitive here and also accepts comma-separated names or
					// a numeric string, which it returns without checking that the value is
					// defined.
					return (IWEnumAttemptFileOperation)Enum.Parse(typeof(IWEnumAttemptFileOperation), cmdID);
				}
				catch
				{

					// Only the names listed below are retried ignoring case. For example,
					// "FILEOPENLOCAL" fails Parse but returns fileOpenLocal here, while "other"
					// matches nothing below and ends as Undefined rather than Other.
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.iwOpenRecentDoc.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.iwOpenRecentDoc;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestNrlOfficeVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestNrlOfficeVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenSpecificVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenSpecificVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestThisVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestThisVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestAsReadOnly.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestAsReadOnly;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestOfficeVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestOfficeVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLatestNrlAsReadOnly.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLatestNrlAsReadOnly;
					}

					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.iwLinkLatestVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.iwLinkLatestVersion;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.iwLinkLatestThisVersion.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.iwLinkLatestThisVersion;
					}

					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenRelatedJobDoc.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenRelatedJobDoc;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileFindAndOpen.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileFindAndOpen;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenCheckedOut.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenCheckedOut;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenCopy.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenCopy;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenPreview.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenPreview;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenFromEmail.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenFromEmail;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLocal.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLocal;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLocalDoNotUpdatePath.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLocalDoNotUpdatePath;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenLocalWithinSession.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenLocalWithinSession;
					}
					if (cmdID.ToLowerInvariant() == IWEnumAttemptFileOperation.fileOpenAsVirtual.ToString().ToLowerInvariant())
					{
						return IWEnumAttemptFileOperation.fileOpenAsVirtual;
					}
				}
				//not matched. return undefined
			}
			else
			{
				//Default if cmdID is null or empty
				return IWEnumAttemptFileOperation.fileOpenLocal;
			}
			return IWEnumAttemptFileOperation.Undefined;
		}
		#endregion

		#region COMMON METHODS
		/// <summary>
		/// The selected command is read from the "daldaTia.SelectedCommand" context item. cmdID
		/// receives its raw string even when parsing yields Undefined. A missing item or an empty
		/// context returns Undefined with cmdID empty. An item whose string is empty parses to
		/// fileOpenLocal.
		/// </summary>
		internal IWEnumAttemptFileOperation GetSelectedCommandID(IWContextItems wContexts, out string cmdID)
		{
			cmdID = string.Empty;
			if (wContexts != null && wContexts.Count > 0)
			{
				object option = wContexts.ObjectByName("daldaTia.SelectedCommand");
				if (option != null)
				{
					cmdID = option.ToString();
					return GetFileOpenTypeFromString(option.ToString());
				}
			}
			return IWEnumAttemptFileOperation.Undefined;
		}

		/// <summary>
		/// A WAddinGetWDocument is built from the outer command's application properties and the
		/// given file, initialized with the outer context items and executed. The result is read
		/// from "daldaTia.SelectedWObject" and is null if that item is missing or is not a
		/// WDocument.
		/// </summary>
		internal WDocument GetWDocumentFromPath(IWAddinBaseInterface3 wCmd, IWAddinFile wFile)
		{
			Log.TraceEnter();

			//execute this command
			var cmd = new WAddinGetWDocument
			{
				Options = wCmd.Options,
				ApplicationName = wCmd.ApplicationName,
				ApplicationObject = wCmd.ApplicationObject,
				IntegratedApplication = wCmd.IntegratedApplication,
				ActiveFile = wFile
			};

			cmd.Initialize(wCmd.ContextItems);
			cmd.Execute();

			var _wDoc = cmd.ContextItems.ObjectByName("daldaTia.SelectedWObject") as WDocument;

			// This removal must come before UpdateCommandCommonPropertiesPostExecute, which copies
			// these context items into wCmd. Otherwise the looked-up document would become the
			// outer command's selection.
			cmd.ContextItems.RemoveByName("daldaTia.SelectedWObject");

			UpdateCommandCommonPropertiesPostExecute(wCmd, cmd);
			Log.TraceExit("return : WDocument : " + _wDoc?.ID);
			return _wDoc;
		}

		/// <summary>
		/// The inner WGetDocInfoCmd gets a copy of the outer context, with the file's own WDocument
		/// as the single selection when it has one. wFile must not be null, because it is read
		/// before any check.
		/// </summary>
		internal WDocument GetWDocumentFromServer(IWAddinBaseInterface wCmd, IWAddinFile wFile)
		{
			Log.TraceEnter();

			//execute this command
			var cmd = new WGetDocInfoCmd();

			var ctx = new WContextItems();
			ctx.Append(wCmd.ContextItems);
			// The plural selection is dropped so the inner command works on the single object
			// added below, not on an earlier multi-selection.
			ctx.RemoveByName("daldaTia.SelectedWObjects");

			if (wFile.WDocument != null)
			{
				ctx.Add("daldaTia.SelectedWObject", wFile.WDocument);
			}

			cmd.Options = wCmd.Options;
			cmd.Initialize(ctx);
			cmd.Execute();

			var _wDoc = cmd.ContextItems.ObjectByName("daldaTia.SelectedWObject") as WDocument;

			// The selection key is stripped from the outer context and from the inner command's
			// items. This keeps it from reaching wCmd through the appended copy or through the
			// replacement done in UpdateCommandCommonPropertiesPostExecute.
			wCmd.ContextItems.Append(ctx);
			wCmd.ContextItems.RemoveByName("daldaTia.SelectedWObject");
			cmd.ContextItems.RemoveByName("daldaTia.SelectedWObject");

			UpdateCommandCommonPropertiesPostExecute(wCmd, cmd);
			Log.TraceExit("return : WDocument : " + _wDoc?.ID);
			return _wDoc;
		}

		/// <summary>
		/// MIN_OFF_VERSION (15) is passed as the minimum Office version the patcher checks against.
		/// </summary>
		internal bool IsSupportedOfficeAddin(object App)
		{
			return BaseOfficeAppPatcher.IsAddinSupported(App, MIN_OFF_VERSION);
		}

		/// <summary>
		/// A null document yields an empty string. The resource formats contain literal "\n"
		/// sequences, which are turned into real line breaks before formatting. Placeholders are
		/// DocNum, then VersionNumber (only in the versioned form), then Description.
		/// </summary>
		internal string FormIWLToolTip(IWDocument wDoc, bool boolAlwaysLatest)
		{
			Log.TraceEnter();
			string sTooltip = "";
			if (wDoc != null)
			{
				if (boolAlwaysLatest)
				{
					sTooltip = string.Format(LocalizableResources.IDS_IWL_TOOLTIP_FORMAT_WITHOUT_VERSIONERSION.Replace("\\n", Environment.NewLine), wDoc.DocNum, wDoc.Description);
				}
				else
				{
					sTooltip = string.Format(LocalizableResources.IDS_IWL_TOOLTIP_FORMAT_WITH_VERSION.Replace("\\n", Environment.NewLine), wDoc.DocNum, wDoc.VersionNumber, wDoc.Description);
				}
			}

			Log.TraceExit();
			return sTooltip;
		}

		/// <summary>
		/// Status and context items are copied from the inner command to the outer one. Any status
		/// other than canceled fires a refresh. A canceled command refreshes only if the connection
		/// mode changed during it. With the default IWOpenOffline, a canceled command whose outer
		/// ConnectionMode is IWOpenOnline still refreshes.
		/// </summary>
		internal void UpdateCommandCommonPropertiesPostExecute(IWAddinBaseInterface wCmd, IWCommand executedCmd,
			IWEnumConnectionMode preExecuteConnMode = IWEnumConnectionMode.IWOpenOffline)
		{
			if (wCmd == null || executedCmd == null)
			{
				return;
			}

			wCmd.CommandExecuteStatus = executedCmd.CommandExecuteStatus;
			// If the outer command has no context collection, the status is still copied but the
			// inner context items are not.
			wCmd.ContextItems?.Replace(executedCmd.ContextItems);

			if (wCmd.CommandExecuteStatus != IWCommandExecuteStatus.IWCommandExecuteCanceled)
			{
				wCmd.Fire_OnRefresh();
				return;
			}

			if (preExecuteConnMode != wCmd.ConnectionMode)
			{
				wCmd.Fire_OnRefresh();
			}
		}

		/// <summary>
		/// A null or empty message raises nothing. abortHint and status are locals, so anything the
		/// handler writes back into them is discarded.
		/// </summary>
		internal void Fire_ExecuteFailed(IWAddinBaseInterface wCmd, string msg)
		{
			if (string.IsNullOrEmpty(msg))
			{
				return;
			}

			var ex = new Exception(msg);
			var status = IWEnumCallbackStatusType.IWCallbackStatusContinue;
			object abortHint = null;
			wCmd.Fire_ExecuteFailed(ex, ref abortHint, ref status);
		}

		/// <summary>
		/// This first gives up when no file is passed, the application is a supported Office add-in
		/// and no document is open. It then looks for a file name in the context item
		/// "daldaTia.Local.FileFullName" and after that in the active document. Once past the early
		/// returns the result is true, because wAddinFile is made non-null before the final check.
		/// </summary>
		internal bool GetAcceptAddinFile(IWAddinBaseInterface baseCmd, ref IWAddinFile wAddinFile, object oApp, string fileName)
		{
			if (wAddinFile == null && IsSupportedOfficeAddin(oApp)
				&& BaseOfficeAppPatcher.GetDocumentCount(oApp) == 0)
			{
				Log.Debug("There is no active document to save and sync.");
				return false;
			}

			//first, if not found, try to find if the current document is a new document
			if (wAddinFile == null && string.IsNullOrEmpty(fileName))
			{
				fileName = baseCmd.ContextItems?.ObjectByName("daldaTia.Local.FileFullName") as string;

				if (String.IsNullOrEmpty(fileName))
				{
					//this is a new unsaved document. Is it accepted?
					bool bReadOnly;
					object pOfficeDocument;
					fileName = BaseOfficeAppPatcher.GetActiveDocumentFormattedFullName(oApp, baseCmd.Options, out bReadOnly, out pOfficeDocument);
					if (String.IsNullOrEmpty(fileName))
					{
						// No WAddinFile takes the COM document on this path, so it is released
						// here. On success it is handed to the factory wrapper below instead.
						ComUtil.ComRelease(pOfficeDocument);
						return false;
					}
					wAddinFile = new WAddinFile
					{
						FullName = fileName,
						ReadOnly = bReadOnly,
						CachedOfficeDocument = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(pOfficeDocument, baseCmd.ApplicationObject)
					};

				}
			}

			if (wAddinFile == null)
			{
				wAddinFile = new WAddinFile();
			}

			// fileName here may be the caller's, the one from the context item or the patcher's.
			// GetAddinFileFromPath then updates the file's name, read-only flag and cached
			// document.
			GetAddinFileFromPath(oApp, baseCmd.Options, wAddinFile, fileName);

			return wAddinFile != null;
		}
		#region Private Methods - Current Login User
		/// <summary>
		/// Returns null when there is no preferred server. A login is tried only when asked for,
		/// when no user is logged in yet and when the server is reachable, and its result and
		/// message are ignored. The returned user can therefore still be null.
		/// </summary>
		internal IWUser GetLoginUser(bool attemptLogin)
		{
			var preferredServer = WServerMgr.Instance.PreferredServer;
			if (preferredServer == null)
			{
				return null;
			}

			if (preferredServer.LoginUser == null && attemptLogin && preferredServer.IsReachable)
			{
				int result;
				string msg;
				preferredServer.AutoLogin(out result, out msg);
			}

			return preferredServer.LoginUser;
		}
		#endregion
		#endregion

		#region Filters
		/// <summary>
		/// Filter objects are cached per application for the life of this instance and reused while
		/// the server reference stays the same.
		/// </summary>
		private WordOpenFilters _wdFilter;
		private ExcelOpenFilters _xlFilter;
		private PowerPointOpenFilters _pptFilter;
		private VisioOpenFilters _visOpenFilter;
		private ProjectOpenFilters _pjOpenFilter;
		private AcrobatOpenFilters _acOpenFilter;

		/// <summary>
		/// The lowercased application name is matched in order, and the matching cached filter's
		/// FilterList is returned. The cache is keyed only on the server, so a later call with a
		/// different bAddAllType or different options reuses the list built first. An unknown
		/// application gets one all-types entry when bAddAllType is true, and null otherwise.
		/// </summary>
		internal List<string> GetDefaultFilterByApp(IWDaldaTiaServer server, IWAddinBaseInterface baseCmd, bool bAddAllType = true)
		{
			if (baseCmd == null)
			{
				return null;
			}

			string appName = baseCmd.ApplicationName?.ToLowerInvariant();
			if (string.IsNullOrEmpty(appName) || server == null)
			{
				return null;
			}

			List<string> filters = null;

			if (appName.Contains("word"))
			{
				if (_wdFilter == null || _wdFilter.Server != server)
				{
					// filters is still null at this point, so each filter constructor receives
					// null for that argument.
					_wdFilter = new WordOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _wdFilter.FilterList;
			}
			else if (appName.Contains("excel"))
			{
				if (_xlFilter == null || _xlFilter.Server != server)
				{
					_xlFilter = new ExcelOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _xlFilter.FilterList;
			}
			else if (appName.Contains("powerpoint") || appName.Contains("powerpnt"))
			{
				if (_pptFilter == null || _pptFilter.Server != server)
				{
					_pptFilter = new PowerPointOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _pptFilter.FilterList;
			}
			else if (appName.Contains("visio"))
			{
				if (_visOpenFilter == null || _visOpenFilter.Server != server)
				{
					_visOpenFilter = new VisioOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _visOpenFilter.FilterList;
			}
			else if (appName.Contains("project"))
			{
				if (_pjOpenFilter == null || _pjOpenFilter.Server != server)
				{
					_pjOpenFilter = new ProjectOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _pjOpenFilter.FilterList;
			}
			else if (appName.Contains("acrobat"))
			{
				if (_acOpenFilter == null || _acOpenFilter.Server != server)
				{
					_acOpenFilter = new AcrobatOpenFilters(server, baseCmd.Options, true, filters, bAddAllType);
				}
				filters = _acOpenFilter.FilterList;
			}
			else if (bAddAllType)
			{
				//type all
				filters = new List<string>
				{
					$"{LocalizableResources.ALL_FILTER}@0|"
				};
			}

			return filters;
		}

		#endregion

        #region INTERNAL STATIC METHODS
        /// <summary>
        /// Uses an OK button and an exclamation icon, and discards the user's answer.
        /// </summary>
        internal static void DisplayMessage(string message)
		{
			DisplayMessage(message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// The return sits inside the using block, so the theming scope lasts until the dialog
		/// closes and is disposed afterwards.
		/// </summary>
		internal static DialogResult DisplayMessage(string message, MessageBoxButtons button, MessageBoxIcon icon)
		{
			using (new EnableThemingInScope(true))
			{
				return
					iwMessageBox.Show(
						message,
						LocalizableResources._DALDATIA_NORMAL,
						button,
						icon);
			}
		}

		internal static void ShowError(Exception e, string messageID)
		{
			using (new EnableThemingInScope(true))
			{
				iwErrorBox.Show(messageID, e);
			}
		}

		#endregion

		private const string OFFICE_DOCUMENT_OPEN_CUSTOMIZATION_USING_NRL = "OFFICE_DOCUMENT_OPEN_CUSTOMIZATION_USING_NRL";
		private const int MIN_OFF_VERSION = 15;
		#endregion

		/// <summary>
		/// A file outside Recent is looked up on the drive by path. A file in Recent gets its
		/// profile from the local copy and is then looked up on the drive by ID, but only when the
		/// feature is enabled and the document has an ID and is not virtual. A drive hit skips the
		/// download unless taking it offline fails. The result can be null.
		/// </summary>
		internal IWDocument GetDriveWDocByFilePathFallbackRecent(IWAddinBaseInterface3 wCmd, string strFileName, out bool requestSyncOnDrive)
		{
			Log.TraceEnter();
			requestSyncOnDrive = false;

			IWDocument wDoc = null;
			IWDriveDocument wDriveDoc = null;
			bool bDownload = true;

			// if the file is in Recent directory, find and download from server
			if (!WDocumentManager.IsDocumentInRecent(wCmd, strFileName))
			{
				//found on the drive
				wDriveDoc = WDriveDocumentFactory.Instance.CreateDocumentByFilePath(strFileName);
				if (wDriveDoc != null)
				{
					Log.Debug($"Found '{strFileName}' from Drive.");
					bDownload = false;
					wDoc = wDriveDoc.DocumentProfile;
					wDoc.FilePath = strFileName;
					// Drive copies are marked as the latest version (IsLatest = 1) so that
					// DownloadLatestContent skips its server version query.
					wDoc.IsLatest = 1;
				}
			}
			else
			{
				Log.Debug($"{strFileName} is in the Recent directory.");

				//found in recent folder
				wDoc = WDocumentManager.GetWObjectFromPath(strFileName);
				//look for the drive document only when the feature is enabled on the drive
				if (WOptionsSettings.OleLinking.FeatureEnabledOnDrive && wDoc != null && !string.IsNullOrEmpty(wDoc.ID) && !wDoc.IsVirtual)
				{
					wDriveDoc = WDriveDocumentFactory.Instance.CreateDocumentById(wDoc.ID);
					if (wDriveDoc != null)
					{
						bDownload = false;
						wDoc = wDriveDoc.DocumentProfile;
						// The first drive path becomes the file path, so the drive document must
						// have at least one path.
						wDoc.FilePath = wDriveDoc.Paths[0];
						wDoc.IsLatest = 1;
					}
					else
					{
						// This is the only place requestSyncOnDrive is set. It tells the caller
						// that the document has an ID but no drive copy yet.
						requestSyncOnDrive = true; 
						Log.Debug("Unable to retrieve document " + wDoc.ID + " from workspace: " + wDoc.workspace_name + " (" + wDoc.workspace_id + ") at daldaTia Drive. It might not hve been synced yet. ");
					}
				}
			}

			//okay, it's safer to download the content
			if (wDriveDoc != null && !wDriveDoc.Downloaded)
			{
				//if not downloaded on demand already, we will attempt to download!
				if (!wDriveDoc.TakeOffline())
				{
					// When taking the drive document offline fails, the method falls back to
					// downloading from the server.
					bDownload = true;
				}
			}

			// For example, a Recent file with the drive feature disabled leaves wDriveDoc null and
			// bDownload true, so the recent profile is refreshed from the server.
			if (bDownload && wDoc != null)
			{
				DownloadLatestContent(wCmd, ref wDoc);
			}

			return wDoc;
		}

		/// <summary>
		/// Does nothing unless the document's server is online. When IsLatest is -1, or is 0 with
		/// no Latest ID, the server is asked for version info. If the server copy is latest and
		/// both dates match, the local copy is kept. Otherwise a hidden, prompt-free WFileOpenCmd
		/// downloads the content, and wDoc is replaced from the first downloaded file that exists.
		/// </summary>
		protected virtual void DownloadLatestContent(IWAddinBaseInterface3 wCmd, ref IWDocument wDoc)
		{
			if (wDoc.Server.IsConnected != IWEnumConnectionMode.IWOpenOnline)
			{
				//not online? no fix
				return;
			}

			//Verify the version number
			if (wDoc.IsLatest == -1 || (wDoc.IsLatest == 0 && string.IsNullOrEmpty(wDoc.Latest)))
			{
				// retrieve latest version info from the server
				var updatedWDoc = GetServerDocVersionInfo(wCmd, wDoc);
				// IsSameTime returning 0 is taken as equal. Only when both the file modify date
				// and the edit date match is the download skipped.
				if (updatedWDoc.IsLatest == 1
					&& MiscUtility.IsSameTime(updatedWDoc.FileModifyDate, wDoc.FileModifyDate) == 0
					&& MiscUtility.IsSameTime(updatedWDoc.EditDate, wDoc.EditDate) == 0)
				{
					//No reason to lose unsaved changes?
					return;
				}
				//refresh wDoc with latest information
				wDoc = updatedWDoc;
			}

			var wDocDowndload = wDoc as IWObject;
			if (!String.IsNullOrEmpty(wDoc.Latest))
			{
				// When a Latest ID is known, a WObject for that ID is downloaded instead of the
				// version in hand.
				wDocDowndload = new WObject(wDoc.Database, wDoc.Latest);
			}

			var wDocs = new WObjects();
			wDocs.AddItem(wDocDowndload);

			var cmdCtx = new WContextItems();
			cmdCtx.Add("daldaTia.SelectedWObject", wDocDowndload);
			cmdCtx.Add("daldaTia.Open.SelectedDocuments", wDocs);
			cmdCtx.Add("ApplicationObject", wCmd.ApplicationObject);
			cmdCtx.Add("daldaTia.IgnoreInUseFile", true); // don't show the InUse or Overwrite prompts
			cmdCtx.Add("IntegratedApplication", wCmd.IntegratedApplication);
			cmdCtx.Add("daldaTia.NoVersionPrompts", true);
			cmdCtx.Add("daldaTia.AlwaysLatestVersion", true);

			// download the latest version and open from specific location
			WFileOpenCmd openCmd = new WFileOpenCmd
			{
				IsUIVisible = false,
				SelectionType = IWEnumSelectionType.IWSingleSelection,
				Options = wCmd.Options,
				FileOperation = IWEnumAttemptFileOperation.fileOpenLocal
			};
			openCmd.Initialize(cmdCtx);
			openCmd.Execute();

			// Each entry is cast to string by the foreach. A missing file shows a message and is
			// skipped, and if none exists wDoc keeps its earlier value.
			var strDownloadedFullNames = openCmd.ContextItems.ObjectByName("daldaTia.Open.DownloadedFileFullNames") as ArrayList;
			if (strDownloadedFullNames != null)
			{
				foreach (string strDownloadedFullName in strDownloadedFullNames)
				{
					if (FileUtil.FileExists(strDownloadedFullName) != FileUtil.FileExistResult.fileExisted)
					{
						DisplayMessage(string.Format(LocalizableResources.IDS_MISSING_LOCAL_FILE, strDownloadedFullName));
						continue;
					}

					wDoc = WDocumentManager.GetWObjectFromPath(strDownloadedFullName);
					break;
				}
			}
		}

		/// <summary>
		/// Get remote WDoc info from server
		/// </summary>
		/// <param name="wCmd"></param>
		/// <param name="wDoc"></param>
		/// <returns></returns>
		IWDocument GetServerDocVersionInfo(IWAddinBaseInterface3 wCmd, IWDocument wDoc)
		{
			// This repeats the caller's condition, so any other document is returned unchanged.
			// Otherwise the first object returned by the online request is cast to IWDocument,
			// which gives null if it is of another type, and an empty result returns the input.
			if (wDoc.IsLatest == -1 || (wDoc.IsLatest == 0 && string.IsNullOrEmpty(wDoc.Latest)))
			{
				//make another call to the server to get latest version GUID
				var context = new WContextItems();
				context.Append(wCmd.ContextItems);

				var cmd = new WRequestOnlineObjectsCmd
				{
					BrowseObjectType = IWEnumBrowseObjectType.IWBrowseDocumentObject,
					SelectedDoc = wDoc,
					ContextItems = context
				};

				cmd.Execute();
				if (cmd.ReturnedObjects != null && cmd.ReturnedObjects.Count > 0)
				{
					return cmd.ReturnedObjects.Item(0) as IWDocument;
				}
			}

			return wDoc;
		}

		/// <summary>
		/// Get ActiveWindow's wDoc from file path
		/// </summary>
		/// <param name="oApp"></param>
		/// <param name="wsOptions"></param>
		/// <param name="addinFile"></param>
		/// <param name="fileName"></param>
		public static void GetAddinFileFromPath(object oApp, IWOptions wsOptions, IWAddinFile addinFile, string fileName)
		{
			Log.TraceEnter();
			// A null addinFile throws. The native document defaults to the cached Office
			// document's native object, or else to addinFile.Object.
			if (addinFile == null)
			{
				throw new ArgumentNullException(nameof(addinFile));
			}
			var integratedApplication = WIntegratedAppFactory.CreateOfficeApplication(oApp);
			object cachedNativeDocument = (addinFile as IWAddinFileCache)?.CachedOfficeDocument?.NativeObject ?? addinFile.Object;
			// For example, an empty fileName with an application takes the active document's name,
			// such as "C:\a.docx". The first block then resets the name, read-only flag and
			// WDocument, and the second block finds the names equal and changes nothing.
			if (oApp != null && string.IsNullOrEmpty(fileName))
			{
				//this is a new, unsaved document - we create a cache counterpart. Do not free the native object through ComUtil.ComRelease(NativeWDoc);
				using (IWOfficeDocument activeNativeWindow = integratedApplication?.ActiveDocument)
				{
					fileName = activeNativeWindow?.FullName;
				}

				if (String.IsNullOrEmpty(fileName))
				{
					Log.TraceExit($"The active document is {addinFile.FullName}, readOnly = {addinFile.ReadOnly}, wDocument id = {addinFile.WDocument?.ID}");
					// With no file name to be found, the file is left exactly as it was passed in.
					return;
				}

				//we simplified things - no need to cmpare anything - it's a different document
				if (String.Compare(addinFile.FullName, fileName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					addinFile.FullName = fileName;
					addinFile.ReadOnly = BaseOfficeAppPatcher.IsFileReadOnly(oApp, fileName);
					// Clearing WDocument makes a later lookup re-resolve the server document for
					// the new name.
					addinFile.WDocument = null;
				}
			}

			if (!String.IsNullOrEmpty(fileName))
			{
				//we simplified things - no need to cmpare anything - it's a different document
				if (String.Compare(addinFile?.FullName, fileName, StringComparison.OrdinalIgnoreCase) != 0)
				{
					addinFile.FullName = fileName;
					//when the HTMLs are opened in the browser without any supporting addins, the Object could be null
					addinFile.ReadOnly = !String.IsNullOrEmpty(addinFile.Path) && BaseOfficeAppPatcher.IsFileReadOnly(oApp, fileName);
					addinFile.WDocument = null;
				}
			}

			//InUse check is enforced so we DO have an Object (not sure about HTMLs...)
			if (addinFile.Object == null && oApp != null)
			{
				// fileName is non-empty here when oApp is set, because an empty name either got
				// filled or returned earlier. If the lookup finds nothing, the earlier cached
				// native object is kept.
				var activeWindowObject = BaseOfficeAppPatcher.GetOfficeObjectByFileName(oApp, fileName);
				if (activeWindowObject != null)
				{
					cachedNativeDocument = activeWindowObject;
				}

				//We release the extracted object; however, this is an Office object, which could become stale. Next time there is a call comming we cannot rely on its value (it's been freed in IW_FILE_OPEN), so we need to cache a new one.
				//A new WOfficeDocument that has been created as a result of this call needs the releasing of the object - it cannot have that freed behind.
				if (cachedNativeDocument != null)
				{
					// If wrapping fails, the raw native object is kept in Object so the
					// information is not lost.
					try
					{
						((IWAddinFileCache)addinFile).CachedOfficeDocument = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(cachedNativeDocument, oApp);
					}
					catch
					{
						//could possibly happen in a browser back to Page1 :( ?
						//guarding exception. we cannot cache the IWOfficeDocument so let's keep all the information in the Object. If we fail again - well, nothing we can do
						addinFile.Object = cachedNativeDocument;
					}
				}
			}

			Log.TraceExit($"The active document is {addinFile.FullName}, readOnly = {addinFile.ReadOnly}, wDocument id = {addinFile.WDocument?.ID}");
		}
	}
}
