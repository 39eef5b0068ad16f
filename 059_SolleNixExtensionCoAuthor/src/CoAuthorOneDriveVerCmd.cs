/*
 * Records one "modified by" history entry on an imported document for each distinct editor found
 * in its OneDrive version list. The COM entry point stores the context and options, then calls the
 * parameterless Execute. That method checks offline mode and the required context items, and
 * builds a co-authoring document. It exits quietly when the file type isn't supported or no
 * versions come back. Any exception is logged rather than rethrown, and the thread locale set at
 * the start is restored in the finally block.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.SharePoint.Client;

namespace SolleNix.Extension.CoAuthor
{
	[ComVisible(true)]
	[Guid("962D0187-F2D6-48AB-8C04-A43D90282CC1")]
	[ProgId("CalleRel.CoAuthorOneDriveVerCmd")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CoAuthorOneDriveVerCmd : CoAuthorCommandImpl, IfIWorkManagedCommand
	{
		/// <summary>
		/// WContext must be assigned before the parameterless Execute runs, because every step
		/// there reads the context items from it.
		/// </summary>
		public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
		{
			IWorkConfigure.TurnOffClassic(options);
			WContext = ctx;
			Execute();
		}

		/// <summary>
		/// public constructor for creating IfIWorkManagedCommand
		/// </summary>
		public CoAuthorOneDriveVerCmd() : base()
		{
			Name = "CalleRel.CoAuthorOneDriveVerCmd";
		}


		public override void Update()
		{
			// The status does not depend on the context, so the command is always reported as
			// enabled.
			Status = IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_ENABLED;
		}

		public override void Execute()
		{
			IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

			try
			{
				ResourceInitializer.SetThreadLocale();

				// Check for Offline mode
				if (WContext.IsOffSiteMode())
				{
					throw new MissingFieldException("command not supported in offline mode");
				}

				var sFileName = WContext.Item<string>("IManExt.Import.FileName");

				// Names beginning with "http" skip the local existence check; any other name must
				// be an existing file.
				if (!sFileName.StartsWith("http", StringComparison.OrdinalIgnoreCase) && !IWorkFile.Exists(sFileName))
				{
					throw new MissingFieldException(string.Format("missing context item '{0}'", "IManExt.Import.FileName"));
				}



				var itmOriginalDoc = WContext.Item("ImportedDocument");

				if (itmOriginalDoc == null)
				{
					throw new MissingFieldException(string.Format("missing context item '{0}'", "ImportedDocument"));
				}

				IfIWorkDocument iwImportedDoc = IWorkObjectFactory.CreateWorkDocument(itmOriginalDoc);

				// An unsupported extension is a silent early return, not an error.
				if (!OfficeInspector.IsCoAuthoringSupported(iwImportedDoc.FileExtension))
				{
					IWorkLogger.CallReturn();
					return;
				}

				// Because of the "as" cast, a result that isn't an IfOneDriveDocument ends in an
				// exception, which the catch below logs.
				var ver = (CoauthorDocumentFactory.NewDocument(iwImportedDoc) as IfOneDriveDocument).GetVersionsFromFileName(sFileName);

				if (ver == null || ver.Length == 0)
				{
					IWorkLogger.CallReturn();
					return;
				}



				var histDoc = iwImportedDoc as IfCoAuthoringHistory;

				var names = new List<string>();
				// The loop walks from the last version to the first and keeps only the first
				// editor seen by display name, while the entry text uses the email. For versions
				// [A, B, A] it visits A at index 2, then B, then skips A, giving two entries.
				for (var i = ver.Length - 1; i >= 0; i--)
				{
					var v = ver[i];

					if (!names.Contains(v.Creator.DisplayName))
					{
						// MUST use LoadModifyHistory to deal with params including ' or & character
						if (histDoc != null)
						{
							histDoc.LoadModifyHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", v.Creator.Email), v.Creator.Email);
						}
						else
						{
							iwImportedDoc.CoAuthorAddVersionHistory(LocalizableResources.IDS_MODIFIED_BY.Replace("%1", v.Creator.Email ));
						}

						names.Add(v.Creator.DisplayName);
					}
				}
				
				// Entries loaded through LoadModifyHistory are committed together after the loop;
				// the other path writes each entry directly.
				if (histDoc != null) histDoc.CommitLoadedHistories();
			}
			catch (Exception ex)
			{
				IWorkLogger.Error(ex);
			}
			finally
			{
                // This runs on success, early return and exception alike.
                ResourceInitializer.RestoreThreadLocale();
            }
			IWorkLogger.CallReturn();
		}


	}

}
