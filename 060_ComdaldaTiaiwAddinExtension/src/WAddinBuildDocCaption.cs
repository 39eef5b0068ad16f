/*
 * Builds a caption for the active file and leaves it in Description when the command runs. Execute
 * first rejects a missing file or one with no full name. It then picks a caption format by what
 * the file is: a file with a managed document object is formatted by its portable-checkout type, a
 * co-authored path gets the co-authored caption, and a smart file gets its document number and
 * version. Anything else fails with a save-first status. The active file's COM object is released
 * in the finally block, so early returns release it too.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.Common.Properties;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using daldaTia.Work.Tools;

using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	[ComVisible(true)]
	[Guid("3857EE55-EE99-4EAD-BF8B-4EECE32376A5")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinBuildDocCaption")]
	[ClassInterface(ClassInterfaceType.None)]
	[DefaultMember("Name")]
	public class WAddinBuildDocCaption : WAddinBaseCommand, IWAddinFileHandler
	{
		/// <summary>
		/// Used to get the logged-in user's email, which the smart-file checks need.
		/// </summary>
		private readonly MiscUtil _miscUtil;

		public WAddinBuildDocCaption()
			: base()
		{
			Name = "Com.daldaTia.iwAddinExtension.WAddinBuildDocCaption";
			CommandType = IWCommandType.kCommandTypeContextMenu;

			// Starts false, so the warnings in Execute show only if IsUIVisible is set true before
			// Execute runs.
			IsUIVisible = false;
			AttemptFileOperation = IWEnumAttemptFileOperation.kAttemptAcquireFile;

			// Description is the command's output: Execute overwrites it with the caption.
			Description = string.Empty;

			_miscUtil = new MiscUtil();
		}

		public IWAddinFile ActiveFile { get; set; }

		public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

		#region IWCommand
		public override long Execute()
		{
			Log.TraceEnter();

			try
			{
				base.Execute();

				if (ActiveFile == null)
				{
					CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFail;
					// The warning is skipped when the context carries the "daldaTia.UnitTest" item,
					// so tests never block on a message box.
					if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						iwMessageBox.Show(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizableResources._WORKSITE,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}

					Log.TraceExit("There is no available document for this operation.");
					return -1;
				}

				// A file object with no full name can't be matched by path, so it fails the same
				// way as having no file at all.
				if (string.IsNullOrEmpty(ActiveFile.FullName))
				{
					CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFail;
					if (IsUIVisible && ContextItems.ObjectByName("daldaTia.UnitTest") == null)
					{
						iwMessageBox.Show(LocalizableResources.IDS_NO_AVAILABLE_DOCUMENT, LocalizableResources._WORKSITE,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}

					Log.TraceExit("There is no available document for this operation.");
					return -1;
				}

				// The plain file name is the fallback caption. If a branch below sets nothing,
				// such as for a virtual document or an unparsable smart-file ID, the caption stays
				// just the name.
				Description = ActiveFile.Name;
				IsUIVisible = false;

				// Order matters: a managed document object wins over the path-based co-authored
				// test, which in turn wins over the smart-file test.
				if (ActiveFile.WDocument is IWDocument wDoc)
				{
					BuildWorkSiteDocumentCaption(wDoc);
				}
				else if (WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
				{
					BuildCoauthoredDcoumentCaption();
				}
				else if (WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.IsSmartFile(ApplicationObject,
					ActiveFile.Object, ActiveFile.FullName, _miscUtil.GetLoginUser(true)?.email))
				{
					BuildSmartDocumentCaption();
				}
				else
				{
					// This status tells the caller the file must be saved to the server first. The
					// finally block still releases ActiveFile.
					CommandExecuteStatus = IWCommandExecuteStatus.kCmdExeStatusFailSaveFirst;
					Log.TraceExit("The document needs to be saved to daldaTia before using this command. ");
					return -1;
				}
			}
			finally
			{
				if (ActiveFile != null && IWorkMarshal.IsComObject(ActiveFile))
					IWorkMarshal.ReleaseComObject(ActiveFile);
			}

			Log.TraceExit();

			return 0;
		}
		#endregion

		#region Private functions

		private void BuildCoauthoredDcoumentCaption()
		{
			Description = string.Format(LocalizableResources.IDS_COAUTHORED_CAPTION, ActiveFile.Name);
		}

		/// <summary>
		/// Reads the file-properties XML stored in the Office document for the logged-in user's
		/// email. It parses the document ID into a number and a version, and fills
		/// IDS_SMART_CAPTION with the file name, number and version.
		/// </summary>
		private void BuildSmartDocumentCaption()
		{
			var fileProperties = global::daldaTia.iwObjects.WMailFileProperties.FromXml(
				WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.GetWMailFileProperties(
				ApplicationObject, ActiveFile.Object, _miscUtil.GetLoginUser(true)?.email));
			var partialDocInfo = WDocumentManager.GetPartialDocumentInfoFromID(fileProperties.DocumentId);
			if (partialDocInfo == null)
			{
				// On an unparsable ID the caption keeps the plain file name set in Execute.
				Log.Error(string.Format("failed to build smart document caption, un-supported document id format: {0}", fileProperties.DocumentId));
				return;
			}
			Description = string.Format(LocalizableResources.IDS_SMART_CAPTION, ActiveFile.Name, partialDocInfo.DocNum, partialDocInfo.VersionNumber);
		}

		/// <summary>
		/// Portable checkouts use the most-options format, and shared portable checkouts the
		/// DMS-only one; both then have "%offline%" replaced with the localized label. Other
		/// non-virtual documents use the all-attribute format, and virtual ones keep the plain file
		/// name.
		/// </summary>
		private void BuildWorkSiteDocumentCaption(IWDocument wDoc)
		{
			WPortableManager.PortableDocumentType docType = WPortableManager.GetPortableDocumentType(wDoc);
			if (docType == WPortableManager.PortableDocumentType.PortableCheckout)
			{
				Description = WDocumentManager.GetFormattedFileName(wDoc, Options,
					IWEnumCaptionFormatType.kMostOptionsCaptionFormat);
				Description = Description.Replace("%offline%", LocalizableResources.LABEL_OFFLINE);
			}
			else if (docType == WPortableManager.PortableDocumentType.SharedPortableCheckout)
			{
				Description = WDocumentManager.GetFormattedFileName(wDoc, Options,
					IWEnumCaptionFormatType.kMostOptionsOnlyDMSCaptionFormat);
				Description = Description.Replace("%offline%", LocalizableResources.LABEL_OFFLINE);
			}
			else if (!wDoc.IsVirtual)
			{
				// The "as" cast passes null when Options is not a WOptions.
				Description = WDocumentManager.GetFormattedFileName(wDoc, Options as WOptions,
					IWEnumCaptionFormatType.kAllAttributeCaptionFormat);
			}
		}

		#endregion
	}
}
