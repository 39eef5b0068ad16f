/*
 * Implements a hidden service command that exports the active document to PDF through a
 * fixed-format save dialog. Enabled gates the command on the active file, the host add-in, the
 * server setup, coauthoring state and the visibility of the active document. Before a save,
 * PreparePreSaveAContextItems asks the host application patcher for its fixed-format export types
 * and puts the labels, selected index and extensions into the browse context.
 * ShowFixedFormatDialog fills the dialog from the stored document, or from the default description
 * when there is none. It then turns the user's choice into a dialog result and a
 * FileSaveDisposition, and writes the dialog options back.
 */
namespace Com.daldaTia.iwAddinExtension
{
   using System;
   using System.Reflection;
   using System.Runtime.InteropServices;
   using System.Collections;
   using global::daldaTia.IWInterfaces;
   using daldaTia.iwAddinObjects;
   using Com.daldaTia.IWAddinInterfaces;
   using global::daldaTia.Utilities;
   using global::daldaTia.iwCommands;
   using global::daldaTia.iwObjects;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Globalization;

   /// <summary>
   /// SaveAsPDF command class, derived from WAddinSaveFileMgr, and implemented IWAddinInterfaces.IWAddinSaveAsFixedFormatDocument interface
   /// </summary>
   [ComVisible(true), Guid("96C57371-4DFB-40CA-AAB7-D353C6E63D00")]
   [ProgId("Com.daldaTia.iwAddinExtension.WAddinSaveAsPDF")]
   [ClassInterface(ClassInterfaceType.None)]
   [DefaultMember("Name")]
   public class WAddinSaveAsPDF : WAddinSaveFileMgr, IWAddinSaveAsFixedFormatDocument
   {
      /// <summary>
      /// The file extension of the PDF format
      /// </summary>
      private const string PDF_EXTENSION = "pdf";

      /// <summary>
      /// Default constructor
      /// </summary>
      public WAddinSaveAsPDF()
      {
         // The command name is the same string as the ProgId.
         Name = "Com.daldaTia.iwAddinExtension.WAddinSaveAsPDF";

         CommandType = IWCommandType.ecmdService;

         IsUIVisible = false;

         Label = global::daldaTia.Common.Properties.LocalizableResources.IDS_SAVEAS_PDF_2010;

         string strAsFixedFormatDocumentSuperTip = global::daldaTia.Common.Properties.LocalizableResources.SUPERTIP_SAVEASFIXEDFORMATDOC;
         // The chained assignment gives Supertip, Screentip and Description the same localized
         // text.
         Supertip = Screentip
            = Description = strAsFixedFormatDocumentSuperTip;

         // The file is locked for saving while the command works on it.
         FileLockOption = IWEnumFileLockOption.fmLockForSave;
      }

      /// <inheritdoc />
      public string FileExtension => PDF_EXTENSION;

      /// <inheritdoc />
      public override bool Enabled
      {
         get
         {
            // The type pattern binds objWFile for the coauthoring check below, so an active file
            // that is not an IWAddinFileCache disables the command.
            if (ActiveFile == null ||
               !(ActiveFile is IWAddinFileCache objWFile))
            {
               return false;
            }
            if (!_miscUtil.IsSupportedOfficeAddin(ApplicationObject))
            {
               return false;
            }
            // In local mode the command is disabled when no preferred server is set.
            if ((ConnectionMode == IWEnumConnectionMode.ecmLocalMode && WServerMgr.Instance.PreferredServer is null))
            {
               return false;
            }

            //check if the document is coauthored document and relogin fails, then BI shouldn't be enabled.
            if ((objWFile.CachedWDocument == null) && WCoauthoredDocument.IsCoauthoredDocument(ActiveFile.FullName))
            {
               return false;
            }

            // Disable the command for an invisible active workbook
            if (IntegratedApplication is IWOfficeApplication objOfficeApp)
            {
               // A null ActiveDocument passes this check; only a document that reports itself
               // invisible disables the command.
               IWOfficeDocument activeDoc = objOfficeApp.ActiveDocument;
               if (activeDoc != null && activeDoc.IsVisible == false)
               {
                  return false;
               }
            }

            // Once every add-in specific check has passed, the base class makes the final
            // decision.
            return base.Enabled;
         }
      }

      /// <inheritdoc />
      public FixedFormatDialogResult ShowFixedFormatDialog(IWAddinFile currentDocument, string defaultDescription, object activeOfficeDocument)
      {
         // This public overload supplies the localized options caption and forwards to the private
         // overload.
         return ShowFixedFormatDialog(global::daldaTia.Common.Properties.LocalizableResources.LABEL_SAVEASPDFOPTIONS, currentDocument, defaultDescription, activeOfficeDocument);
      }

      /// <inheritdoc />
      protected override WContextItems PreparePreSaveAContextItems()
      {
         WContextItems objContext = base.PreparePreSaveAContextItems();

         int iTypesIndex = NativeSaveAsTypeIndex;
         string[] aExtensions = NativeSaveAsTypeExtensions;
         // aExtensions is passed by ref, starting with the current extensions, so the patcher can
         // replace it with extensions that match the returned labels.
         string[] aLabels = Com.daldaTia.WorkOfficeAddIn.Patcher.BaseOfficeAppPatcher.GetDocumentExportAsFixedFormatTypes(ApplicationObject, ref aExtensions);

         ArrayList al = new ArrayList();
         al.AddRange(aLabels);
         NativeSaveAsTypes = al;
         // When the extension list is unset or its length changed, the stored index points into a
         // different list, so the new list is adopted and the index reset. For example, 3 stored
         // extensions against 2 returned ones resets the index to 0.
         if ((NativeSaveAsTypeExtensions == null) || (NativeSaveAsTypeExtensions.Length != aExtensions.Length))
         {
            NativeSaveAsTypeExtensions = aExtensions;
            iTypesIndex = 0;
         }

         // The index must fall inside the label list. An index of 5 with 4 labels, or -1, becomes
         // 0.
         if (iTypesIndex < 0 || iTypesIndex >= aLabels.Length)
         {
            iTypesIndex = 0;
         }

         NativeSaveAsTypeIndex = iTypesIndex;

         // The labels, the clamped index and the extensions are handed on under these three
         // context keys.
         objContext.Add("daldaTia.Browse.SaveFilterTypes", NativeSaveAsTypes);
         objContext.Add("daldaTia.Browse.TypesIndex", NativeSaveAsTypeIndex);
         objContext.Add("daldaTia.Browse.FilterType.Extensions", NativeSaveAsTypeExtensions);

         //customized doc extension
         if (ActiveFile != null && ActiveFile.WDocument != null)
         {
            // The document extension is set to "pdf" so the saved document carries the PDF
            // extension.
            ActiveFile.WDocument.DocExtension = FileExtension;
         }

         return objContext;
      }

      /// <summary>
      /// Get Default save as disposition for PDF
      /// </summary>
      /// <returns>Disposition to use specified in options file, -1 if not specified or unrecognized</returns>
      private SaveAsDispositionDialogSelection SaveAsPDFDefaultDisposition()
      {
         // UseDefault is returned when the option is missing, empty or unrecognized.
         SaveAsDispositionDialogSelection disposition = SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_UseDefault;

         //Query options file
         string defaultDisposition = WOptionsManager.GetOptionValue(WServerMgr.Instance.Options, "common", "SaveAsPDFDefaultDisposition", null);
         if (!String.IsNullOrEmpty(defaultDisposition))
         {
            // Comparisons ignore case under the invariant culture, so "New Version" matches; any
            // other text falls through to UseDefault.
            if (String.Compare(defaultDisposition, "new document", true, CultureInfo.InvariantCulture) == 0)
            {
               disposition = SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_NewDocument;
            }
            else if (String.Compare(defaultDisposition, "new version", true, CultureInfo.InvariantCulture) == 0)
            {
               disposition = SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_NewVersion;
            }
            else
            {
               // Invalid Value
               disposition = SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_UseDefault;
            }
         }
         return disposition;
      }

      /// <summary>
      /// This function invokes the FixedFormat dialog
      /// </summary>
      /// <param name="windowCaption">Dialog caption</param>
      /// <param name="currentDocument">Active document</param>
      /// <param name="defaultDescription">Default description for document</param>
      /// <param name="activeOfficeDocument">Active office document</param>
      /// <returns>An instance of fixed format dialog result</returns>
      private FixedFormatDialogResult ShowFixedFormatDialog(string windowCaption, IWAddinFile currentDocument, string defaultDescription, object activeOfficeDocument)
      {
         // The result starts as a cancel result, so an exception raised before the switch returns
         // cancel.
         FixedFormatDialogResult fixedFormatDialogResult = new FixedFormatDialogCancelResult();
         try
         {
            //uses the info from the stored document, if any, that contains description info.
            string iNum = "";
            string sVersion = "";
            string sDescription = "";
            string sDatabase = "";
            bool bShowVersion = false;
            // In server mode the document is fetched from the server; otherwise it is resolved
            // from the file path.
            WDocument currentWDocument = (ConnectionMode == IWEnumConnectionMode.ecmServerMode) ? _miscUtil.GetWDocumentFromServer(this, currentDocument) : _miscUtil.GetWDocumentFromPath(this, currentDocument);
            if (currentWDocument != null)
            {
               //set document number, version, description, and database
               iNum = currentWDocument.DocNum.ToString();
               sVersion = currentWDocument.VersionNumber.ToString();
               sDescription = currentWDocument.Description;
               sDatabase = currentWDocument.Database;
               // currentWDocument is non-null in this branch, so a read-only document leaves
               // bShowVersion false.
               if (currentDocument.ReadOnly)
               {
                  if (currentWDocument != null)
                  {
                     bShowVersion = false;
                  }
                  else
                  {
                     bShowVersion = true;
                  }
               }
               else
               {
                  if (currentWDocument is not null)
                  {
                     // A new version is offered only when the operation is allowed and the
                     // document is checked out by the current user.
                     if (currentWDocument.IsOperationAllowed(IWEnumFileOperation.ecmNewVersion) && currentWDocument.IsDocumentCheckedOutByMe)
                     {
                        bShowVersion = true;
                     }
                     else
                     {
                        bShowVersion = false;
                     }
                  }
               }
            }
            else
            {
               //otherwise, use the new document info from the options file.
               sDescription = defaultDescription;
            }


            // Saved export options are loaded into the dialog first, so the field assignments
            // below override any loaded values.
            ExportCommonOptionsDataAccess exportDataAccess = new ExportCommonOptionsDataAccess();

            ISaveAsOptionsDlg saveAsFixedFormatDialog = new SaveAsFixedFormatDlg();
            exportDataAccess.GetOptions(saveAsFixedFormatDialog);

            saveAsFixedFormatDialog.Application = ApplicationObject;

            saveAsFixedFormatDialog.EnableNewDocument = true;
            saveAsFixedFormatDialog.EnableNewVersion = bShowVersion;

            saveAsFixedFormatDialog.ViewDocumentAfterPublish = true;

            //set the fields
            saveAsFixedFormatDialog.Database = sDatabase;
            saveAsFixedFormatDialog.Description = sDescription;
            saveAsFixedFormatDialog.Number = iNum;
            saveAsFixedFormatDialog.SaveAsOption = SaveAsPDFDefaultDisposition();
            saveAsFixedFormatDialog.Version = sVersion;
            saveAsFixedFormatDialog.Title = windowCaption;
            saveAsFixedFormatDialog.ActiveDocument = activeOfficeDocument;

            // When a unit-test context item exists, no UI is shown: the export parameters come
            // straight from the options control, opening after export is turned off and New
            // Document is forced.
            if (ContextItems.ObjectByName("daldaTia.UnitTest") != null)
            {
               IExportOptionsControl expOptsCtrl = saveAsFixedFormatDialog.GetOptionsControl();
               expOptsCtrl.ActiveDocument = saveAsFixedFormatDialog.ActiveDocument;
               saveAsFixedFormatDialog.SetExportParameters(expOptsCtrl.ExportFixedParams);
               saveAsFixedFormatDialog.SetOpenAfterExport(false);
               saveAsFixedFormatDialog.SaveAsOption = SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_NewDocument;
            }
            else
            {
               // The user's choice is read back from SaveAsOption after the dialog returns.
               saveAsFixedFormatDialog.Show(0);
            }

            //Add in the Save Disposition value
            switch (saveAsFixedFormatDialog.SaveAsOption)
            {
               // On cancel, FileSaveDisposition is left unchanged.
               case SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_Cancel:
                  fixedFormatDialogResult = new FixedFormatDialogCancelResult();
                  break;
               default:
                  // Any other option builds an affirmative result with the export parameters and
                  // the Relate value. Only NewDocument and NewVersion set FileSaveDisposition, so
                  // UseDefault leaves it as it was.
                  fixedFormatDialogResult = new FixedFormatDialogAffirmativeResult(saveAsFixedFormatDialog.SaveAsOption, saveAsFixedFormatDialog.GetExportParameters(), saveAsFixedFormatDialog.Relate);
                  if (fixedFormatDialogResult.SaveAsDispositionDialogSelection
                       == SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_NewDocument)
                  {
                     FileSaveDisposition = IWEnumSaveDisposition.ecmSaveAsNewDocument;
                  }
                  else if (fixedFormatDialogResult.SaveAsDispositionDialogSelection
                      == SaveAsDispositionDialogSelection.SaveAsDispositionDialogSelection_NewVersion)
                  {
                     FileSaveDisposition = IWEnumSaveDisposition.ecmSaveAsNewVersion;
                  }

                  break;
            }
            // Options are stored after the switch, so the dialog state is kept even when the user
            // cancels.
            exportDataAccess.StoreOptions(saveAsFixedFormatDialog);
         }
         catch (Exception ex)
         {
            // If StoreOptions throws, the result already chosen by the switch is still returned;
            // earlier failures return the initial cancel result.
            Trace.WriteLine("Exception occurred");
            WProdCloudLog.PublishException(ExceptionType.CLOUD_EXCEPTION, ex, nameof(ShowFixedFormatDialog));
         }

         return fixedFormatDialogResult;
      }
   }
}
