/*
 * Shares the selected document for co-authoring through a COM-visible menu command. Update first
 * marks the command disabled and enables it only when the context is online, a document is
 * selected, and it is either a content shortcut or both checkout-eligible and of a
 * co-authoring-capable type. Execute(ctx, options) stores the context, runs Update and calls
 * Execute only when the command is enabled. Execute validates the document and shows the sharing
 * dialog. On a first share it checks out or shares the document online; otherwise it reuses the
 * existing online copy. It then shares with each chosen person, records history, sends
 * notifications and may open the document. The autocomplete dictionary field is created once and
 * is used both by Execute and by the dialog's event handlers.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Com.Jaldenex.WorkSite.daldaTia;

namespace SolleNix.Extension.CoAuthor
{
	[ProgId("CalleRel.CoAuthorShareCmd")]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("DC7DD475-5595-4480-A051-F605169E9FB9")]
	[ComVisible(true)]
	public class CoAuthorShareCmd : CoAuthorCommandImpl, IfCoAuthorShareCmd, IfIWorkManagedCommand
	{
		/// <summary>
		/// Created on the first Execute from the document's library and kept for later runs; both
		/// autocomplete handlers do nothing while it is null.
		/// </summary>
		private IfCoAuthorAutoCompleteWorker _dictAutocomplete;

		/// <summary>
		/// Locale initialization runs before the localized title, menu and help strings are read.
		/// Both icons come from the same image, sized to the system small and large icon sizes.
		/// </summary>
		public CoAuthorShareCmd()
		{
			ResourceInitializer.InitializeLocale();
			Name = "CalleRel.CoAuthorShareCmd";
			Title = LocalizableResources.IDS_COAUTHORSHARECMD;
			MenuText = LocalizableResources.IDS_COAUTHORSHARECMD;
			HelpText = LocalizableResources.IDS_COAUTHORSHARECMD_HELP_TEXT;
			SmallIconObject = IWorkIcon.New(Properties.Resources.inviteUser, SystemInformation.SmallIconSize);
			LargeIconObject = IWorkIcon.New(Properties.Resources.inviteUser, SystemInformation.IconSize);
		}

		/// <summary>
		/// Status is set to disabled before the try, so every early return and any caught exception
		/// leave the command disabled.
		/// </summary>
		public override void Update()
		{
			// Default: disable cmd first
			Status = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_DISABLED;

			try
			{
				// If offline mode, return
				if (WContext.IsOffSiteMode())
				{
					return;
				}

				IfIWorkDocument doc = GetSelectedDocument(WContext);
				if (doc == null)
				{
					// With no selected document the context is dumped for diagnosis and the
					// command stays disabled.
					WContext.Dump();
					return;
				}

				if (doc.IsContentShortcut)
				{
					// Content shortcuts are enabled without the checkout and file-type checks
					// below.
					Status = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED;
					return;
				}

				// If document can't be check out by me 
				if (!doc.CanCheckout)
				{
					// it won't satisfiy requirement 
					// if it's not checked out by me 
					// or if it is checked out by me but not co-authored
					if (!doc.IsCheckedOutByMe || !doc.IsCoAuthorCheckedOut)
					{
						// Keep visible, disable it only
						return;
					}
				}

				// Check eligibility of the co-authoring check in
				if (!OfficeInspector.IsCoAuthoringSupported(doc.FileExtension))
				{
					// Extensions that do not support co-authoring stay disabled but remain
					// visible.
					return;
				}

				// OK, your majesty
				Status = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED;
			}
			catch (Exception e)
			{
				// Only logged; Status was set to enabled as the last step of the try, so an
				// exception always leaves it disabled.
				IWorkLogger.Error(e);
			}
		}

		/// <summary>
		/// Failures are signalled by throwing inside the try. The catch hides the wait cursor and
		/// logs the error, and the finally restores the thread locale on every exit, including the
		/// early returns.
		/// </summary>
		public override void Execute()
		{
			IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod());
			try
			{
				ResourceInitializer.SetThreadLocale();

				// Read before the process window is brought to the front. A zero handle later
				// makes the dialog topmost and shown in the taskbar.
				IntPtr hWindowOwner = GetParentWindow(WContext);

				BringFrontProcessWindow();

				// If offline mode, show alert
				if (WContext.IsOffSiteMode())
				{
					throw new InvalidOperationException("offline mode is not supported");
				}

				// Get current document
				IfIWorkDocument doc = GetSelectedDocument(WContext);
				if (doc == null)
				{
					throw new MissingFieldException("missing selected document context item");
				}

				// Integration callers may share a document that is checked out but not for
				// co-authoring; the value is false when the key is absent.
				bool fromIntegration = WContext.Item("IManExt.CalledFromIntegration", false);

				// Filter the type
				if (CoauthorDocument.GetSchema(doc.FileExtension) != CoauthorDocument.Schema.OneDrive)
				{
					// The error is shown here, and the cancel exception then ends the command
					// through the catch.
					IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_TYPENOTSUPPORTED, LocalizableResources.IDS_PRODUCT);
					throw new OperationCanceledException();
				}

				// Connect to OneDrive service
				IfOneDriveDocument odDoc = null;
				// The connection must succeed before any online document object is built below.
				if (!CoAuthorInspector.Connect())
				{
					throw new OperationCanceledException("not connected to OneDrive");
				}

				// Document already checked out
				if (doc.IsCheckedOut)
				{
					if (!doc.IsCheckedOutByMe)
					{
						// It should never happend
						IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_NOTCHECKEDOUTBYME.Replace("%1", doc.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT);
						// A checkout by another user is rejected before any online work is done.
						throw new InvalidOperationException("selected document not checked out by me");
					}
					// It's checked out for co-authoring already by me
					if (doc.IsCoAuthorCheckedOut)
					{
						IWorkLogger.Debug("selected document checkout path = {0}", doc.CheckoutPath);

						// An existing co-authored checkout gets its online document now, so its
						// current sharings can fill the dialog. A non-null odDoc later marks a
						// repeat share and skips the first-share path.
						odDoc = CoauthorDocumentFactory.NewDocument(doc) as IfOneDriveDocument;
						if (odDoc == null)
						{
							IWorkLogger.Debug("CoAuthorShareCmd.Execute  Doc == null iwDoc.IsCoAuthorCheckedOut operation aborted");
							throw new OperationCanceledException("operation aborted");
						}
						if (!odDoc.Exists)
						{
							// If the online file is not there yet, the code waits for the upload;
							// a false result aborts with an error.
							if (!odDoc.WaitUntilUploaded())
							{
								IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_ONLINEFILE_NOTEXIST.Replace("%1", odDoc.FileName), LocalizableResources.IDS_PRODUCT);
								throw new InvalidOperationException("online document not available");
							}
						}
					}
					// already checked out, but not for co-authoring 
					// and the command is not called from integration
					else if (!fromIntegration)
					{
						// A normal checkout is rejected here unless the call came from
						// integration. In that case odDoc stays null and the first-share path runs
						// after the dialog.
						IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_OPEN_UNCOAUTHORED_DOC.Replace("%1", doc.IntegratedCheckoutFileName), LocalizableResources.IDS_PRODUCT);
						throw new InvalidOperationException("selected document not checked out for co-authoring");
					}
				}

				// Prepare buddy(editor) list
				string[] editors = WContext.Item<string[]>("IManExt.Editors", null);
				string[] viewers = WContext.Item<string[]>("IManExt.Viewers", null);

				// CmdNoUI is passed to the form and also decides whether the execute result is
				// written to the context at the end.
				bool noUI = WContext.Item<bool>("IManExt.CmdNoUI", false);

				if (_dictAutocomplete == null)
				{
					_dictAutocomplete = IWorkObjectFactory.CreateAutoCompleteDict(doc.Library);
				}
				// Loaded before the dialog and saved after it, so entries added through
				// AutoCompletePersist while the dialog is open are written back.
				_dictAutocomplete?.Load();

				// Construct dialog
				IfCoAuthorShareUxForm frm = CoAuthorShareUxForm.CreateInstance();
				frm.WorkDocument = doc;
				frm.Editors = editors;
				frm.Viewers = viewers;
				frm.NoUI = noUI;
				frm.TextboxCueBanner = IWorkConfigure.IsClassic ? LocalizableResources.IDS_CUEBANNER_PEOPLE :
					LocalizableResources.IDS_CUEBANNER_PEOPLE_NEWPROFESSIONAL;
				frm.AutoCompletePersist += Frm_AutoCompletePersist;
				frm.AutoCompleteRequest += Frm_AutoCompleteRequest;
				if (IWorkConfigure.IsClassic)
				{
					// The user lookup handler is attached only in the classic profile, matching
					// the check inside the handler.
					frm.UserLookup += Frm_UserLookup;
				}

				if (odDoc != null)
				{
					CoAuthorWaitCursor.ShowCursor();
					OneDriveSharing[] sharings = odDoc.Sharings;
					string ownerEmail = doc.CoAuthoringOwner.Email;
					foreach (OneDriveSharing sharing in sharings)
					{
						// Exclude coauthoring owner
						if (string.Compare(sharing.UserEmail, ownerEmail, StringComparison.InvariantCultureIgnoreCase) != 0)
						{
							frm.AddSharing(sharing);
						}
					}
					CoAuthorWaitCursor.Hide();
				}

				IWorkLogger.Debug("parent window handle {0}", hWindowOwner);
				if (hWindowOwner == IntPtr.Zero)
				{
					// Without a parent window, the dialog is made topmost and given a taskbar
					// button so it can still be found.
					frm.SetTopMost(true);
					frm.SetShowInTaskbar(true);
				}

				// Show dialog
				frm.ShowDialog(new NativeMethods.WindowWrapper(hWindowOwner));

				_dictAutocomplete?.Save();

				// Is user cancel the dialog?
				if (frm.SelectedAction == CoAuthorShareUxForm.Action.Cancelled)
				{
					IWorkLogger.CallReturn("user cancalled operation");
					return;
				}

				// Any action other than Cancelled that ends with no sharings is treated as an
				// error through the catch.
				OneDriveSharing[] oneDriveSharings = frm.Sharings;
				if (oneDriveSharings == null || oneDriveSharings.Length == 0)
				{
					throw new InvalidOperationException("sharing not set");
				}

				// Defaults to false. The first-share checkout path below replaces it with the
				// configured value.
				bool openAfterInvited = WContext.Item("IManExt.OpenAfterShare", false);
				// Share to co-authors
				// Start co-authoring if it's the first time sharing
				if (odDoc == null)
				{
					if (fromIntegration)
					{
						// A first share from integration is refused when another version is
						// already co-authored, with that version number put into the message.
						IfIWorkDocument coAuthoredVersion = doc.CoAuthoredVersion;
						if (coAuthoredVersion != null)
						{
							IWorkMessage.ShowError(
								LocalizableResources.IDS_ERROR_COAUTHOR_MULTIVERSIONS.Replace("%1", coAuthoredVersion.Version.ToString()),
								LocalizableResources.IDS_PRODUCT);

							IWorkLogger.CallReturn("document already co-authored");
							return;
						}

						odDoc = CoauthorDocumentFactory.NewDocument(doc) as IfOneDriveDocument;
						if (odDoc == null)
						{
							IWorkLogger.CallReturn("start co-authoring failed");
							return;
						}
						// The checked-out copy is shared online without running a checkout
						// command; a false result shows the rollback error and returns.
						if (!odDoc.CheckedoutShare(string.Empty))
						{
							IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_SHAREROLLBACK.Replace("%1", odDoc.FileName), LocalizableResources.IDS_PRODUCT);
							IWorkLogger.CallReturn("online document not available");
							return;
						}

						NotifyClients.NotifyRunningClient(doc);
					}
					else
					{
						// Checkout
						int ret = InternalExecuteCheckoutCmd();

						// Reset checkedout documents
						WContext.Remove("CheckedOutDocuments");

						// CheckedOutDocuments has already been cleared whatever the result. A
						// result of -1 means the user cancelled and 0 means failure; any other
						// value continues.
						if (ret == -1)
						{
							IWorkLogger.CallReturn("user cancalled operation");
							return;
						}
						if (ret == 0)
						{
							IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_CHECKOUT, LocalizableResources.IDS_PRODUCT);
							IWorkLogger.CallReturn("start co-authoring failed");
							return;
						}

						// Verify and update checked out doc
						object checkedoutVersion = WContext.Item("IManExt.CheckedoutVersion");
						if (checkedoutVersion != null)
						{
							// The key is removed as it is read so it is consumed once, and the
							// document is rebuilt from the version the checkout recorded.
							WContext.Remove("IManExt.CheckedoutVersion");

							doc = IWorkObjectFactory.CreateWorkDocument(checkedoutVersion);
						}

						odDoc = CoauthorDocumentFactory.NewDocument(doc) as IfOneDriveDocument;
						if (odDoc == null)
						{
							IWorkLogger.CallReturn("start co-authoring failed");
							return;
						}
						if (!odDoc.Exists)
						{
							if (!odDoc.WaitUntilUploaded())
							{
								CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_UNLOCKDOCUMENT);

								// Unlock doc for share
								WContext.Add("IManExt.CmdNoUI", true);
								// CmdNoUI is set only around the unlock call so that the unlock
								// runs without UI, then removed so it does not affect later reads
								// of the key.
								InternalExecuteUnlockCmd();
								WContext.Remove("IManExt.CmdNoUI");

								CoAuthorWaitCursor.Hide();

								IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_SHAREROLLBACK.Replace("%1", odDoc.FileName), LocalizableResources.IDS_PRODUCT);
								IWorkLogger.CallReturn("online document not available");
								return;
							}
						}

						NotifyClients.NotifyRunningClient(doc);

						// After a first checkout, opening follows the configured setting instead
						// of the context value.
						openAfterInvited = CoAuthorConfigure.OpenAfterInviteOnInit();
					}
				}

				// actualSharings collects the people who were shared with, and sbFails collects
				// the display names of failures, one per line.
				List<OneDriveSharing> actualSharings = new List<OneDriveSharing>();
				StringBuilder sbFails = new StringBuilder();

				CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_SHARINGTO);

				// The owner's email is the domain reference for every recipient below.
				string coAuthoringOwnerEmail = doc.CoAuthoringOwner.Email;
				foreach (OneDriveSharing rec in oneDriveSharings)
				{
					IWorkLogger.Debug("sharing to {0}", rec.UserDisplayName);

					bool isShared = false;
					// Share to external user
					if (!CoAuthorEmailClient.IsEmailInSameDomain(rec.UserEmail, coAuthoringOwnerEmail))
					{
						// A recipient outside the owner's domain gets the external share, which
						// also carries the dialog message; same-domain recipients use the plain
						// share.
						isShared = odDoc.ShareToExternalUser(rec, frm.Message);
					}
					else
					{
						isShared = odDoc.Share(rec);
					}

					if (!isShared)
					{
						// A failed share does not stop the loop; the remaining recipients are
						// still processed.
						sbFails.AppendLine(rec.UserDisplayName);
					}
					else
					{
						actualSharings.Add(rec);
					}
				}

				CoAuthorWaitCursor.Hide();

				if (sbFails.Length > 0)
				{
					// %1 receives the failure names, and literal backslash-n sequences in the
					// resource become real line breaks.
					string strMsg = LocalizableResources.IDS_ERROR_SHARING.Replace("%1", sbFails.ToString()).Replace("\\n", Environment.NewLine);

					IWorkLogger.Debug(strMsg);

					IWorkMessage.ShowError(strMsg, LocalizableResources.IDS_PRODUCT);
				}

				// Send notification emails
				if (actualSharings.Count > 0)
				{
					// History and notifications use only the successful sharings. For example, if
					// three people are picked and one fails, both the comment and the emails cover
					// two.
					odDoc.WorkDocument.CoAuthorAddVersionHistory(GetSharingComment(actualSharings.ToArray()));

					CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_NOTIFYEMAIL);
					odDoc.CoAuthorTemplateNotifyOnStart(actualSharings.ToArray(), frm.Message);
					CoAuthorWaitCursor.Hide();
				}
				else
				{
					IWorkLogger.Debug("empty invitation list");
				}

				// Open
				if (openAfterInvited)
				{
					CoAuthorWaitCursor.ShowAsync(LocalizableResources.IDS_PROGRESS_OPENDOCUMENT);

					odDoc.Open();

					// Opening the document is also recorded in the view history.
					doc.CoAuthorAddViewHistory(LocalizableResources.IDS_COMMENT_COAUTHOR_OPEN);

					CoAuthorWaitCursor.Hide();
				}

				// Set ICommand execute result
				if (noUI)
				{
					// Written only in no-UI mode, as the success result for the caller.
					WContext.Set("IManExt.ICommandExecuteResult", true);
				}
			}
			catch (Exception e)
			{
				// The cursor may still be showing when an exception is thrown, for example during
				// the sharing loop.
				CoAuthorWaitCursor.Hide();

				IWorkLogger.Error(e);
			}
			finally
			{
				ResourceInitializer.RestoreThreadLocale();
			}

			IWorkLogger.CallReturn();
		}

		/// <summary>
		/// Forces the non-classic profile through the options and stores the context before running
		/// Update. The same eligibility checks therefore gate Execute, and a disabled status shows
		/// an error and returns without executing.
		/// </summary>
		public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
		{
			IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod());

			// This command HAS TO be launched in Professional profile
			IWorkConfigure.TurnOffClassic(options);

			WContext = ctx;

			Update();
			if (Status != (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED)
			{
				IWorkMessage.ShowError(LocalizableResources.IDS_ERROR_SHARECMD_NOT_ALLOWED, LocalizableResources.IDS_PRODUCT);
				return;
			}

			Execute();

			IWorkLogger.CallReturn();
		}

		private void Frm_AutoCompleteRequest(object sender, AutoCompleteRequestEventArgs e)
		{
			// No suggestions are filled when the dictionary could not be created.
			if (_dictAutocomplete != null)
			{
				_dictAutocomplete.FillinAutocompleteBox(e.ListBox, e.Pattern);
			}
		}

		private void Frm_AutoCompletePersist(object sender, AutoCompletePersistEventArgs e)
		{
			// Entries the dialog asks to persist are added in memory; the Save after the dialog
			// writes them.
			if (_dictAutocomplete != null)
			{
				_dictAutocomplete.Add(e.EntryName, e.EntryValue);
			}
		}

		/// <summary>
		/// The classic profile runs the unlock command by its ProgID; otherwise the managed command
		/// type is run.
		/// </summary>
		private void InternalExecuteUnlockCmd()
		{
			if (IWorkConfigure.IsClassic)
			{
				ExecuteCommand("CalleRel.CoAuthorUnlockCmd", WContext);
			}
			else
			{
				ExecuteManagedCommand(typeof(CoAuthorUnlockCmd), WContext);
			}
		}

		/// <summary>
		/// Returns the checkout command's result, which Execute reads as -1 for cancel, 0 for
		/// failure and any other value as success.
		/// </summary>
		private int InternalExecuteCheckoutCmd()
		{
			if (IWorkConfigure.IsClassic)
			{
				return ExecuteCommand("CalleRel.CoAuthorCheckoutCmd", WContext);
			}
			else
			{
				return ExecuteManagedCommand(typeof(CoAuthorCheckoutCmd), WContext);
			}
		}

		private void Frm_UserLookup(object sender, WUserLookupNotificationArgs e)
		{
			if (IWorkConfigure.IsClassic)
			{
				OnClassicUserLook(e);
			}
		}

		/// <summary>
		/// Builds a fresh context for the lookup dialog: enabled users only, multiple selection,
		/// and the external option hidden and disabled. After the command runs, the selected
		/// objects are read back; the result is null when the key is missing or does not hold an
		/// object array.
		/// </summary>
		private void OnClassicUserLook(WUserLookupNotificationArgs e)
		{
			IfIWorkContextItems ctx = IWorkContextItems.NewInstance();
			ctx.Add("ParentWindow", e.ParentWindow);
			ctx.Add("IManExt.SelectionDlg.Object", e.Library.LibraryObject);
			ctx.Add("IManExt.SelectionDlg.SearchCriteria", true);
			ctx.Add("IManExt.SelectionDlg.ShowEnabledOnly", true);
			ctx.Add("IManExt.SelectionDlg.EnableSelDatabases", false);
			ctx.Add("IManExt.SelectionDlg.LookupString", e.LookupString);
			ctx.Add("IManExt.SelectionDlg.SelectedString", "");
			ctx.Add("IManExt.SelectionDlg.ShowExternalOption", false);
			ctx.Add("IManExt.SelectionDlg.EnableExternalOption", false);
			ctx.Add("IManExt.SelectionDlg.MultipleSelection", true);
			ctx.Add("IManExt.SelectionDlg.Caption", e.FormCaption);

			ExecuteCommand("IManExt.AuthorLookupCmd", ctx);

			e.Selections = ctx.Item("IManExt.SelectionDlg.SelectedObjects") as object[];
		}

		/// <summary>
		/// Null or empty input gives an empty string. Otherwise the IDS_SHAREDTO text is followed
		/// by the emails separated by commas, e.g. two sharings a@x and b@y give IDS_SHAREDTO +
		/// "a@x, b@y".
		/// </summary>
		protected virtual string GetSharingComment(OneDriveSharing[] sharings)
		{
			if (sharings == null || sharings.Length == 0)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append(LocalizableResources.IDS_SHAREDTO);

			bool first = true;
			foreach (OneDriveSharing sharing in sharings)
			{
				if (first)
				{
					sb.Append(sharing.UserEmail);
					first = false;
				}
				else
				{
					sb.AppendFormat(", {0}", sharing.UserEmail);
				}
			}

			return sb.ToString();
		}
	}
}
