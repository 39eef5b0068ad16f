/*
 * Defines save-as settings in three layers: common publish options, document identity and
 * disposition, and a dialog interface. The dialog interface inherits both and adds enabling flags,
 * showing the dialog, and access to export parameters.
 */
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
   public interface ICommonOptions
   {
      bool ViewDocumentAfterPublish { get; set; }
      OptimizeFor OptimizeFor { get; set; }
   }

   public interface ISaveAsDocumentOptions
   {
      string Database { get; set; }
      string Number { get; set; }
      string Version { get; set; }
      string Description { get; set; }
      SaveAsDispositionDialogSelection SaveAsOption { get; set; }
      bool Relate { get; set; }
   }

   public interface ISaveAsOptionsDlg : ISaveAsDocumentOptions, ICommonOptions
   {
      bool EnableNewVersion { get; set; }
      bool EnableNewDocument { get; set; }
      /// <summary>
      /// The parent window handle is passed as a 64-bit integer, so it fits on both 32-bit and
      /// 64-bit hosts.
      /// </summary>
      void Show(System.Int64 hParentWindow);
      string Title { set; }
      object ActiveDocument { get; set; }
      object Application { set; }
      IExportAsFixedFormatParams GetExportParameters();
      IExportAsFixedFormatParams SetExportParameters(IExportAsFixedFormatParams exportParams);
      IExportOptionsControl GetOptionsControl();
      void SetOpenAfterExport(bool openAfterExport);
   }
}
