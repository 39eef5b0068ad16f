/*
 * Describes the view side of the links-to-files feature. The On* methods are commands pushed into
 * the view, and the events report loading, refresh, reset, destruction and user actions back out.
 * Most commands return nothing, but OnSyncLinkSourceOnDrive, OnSyncLinkSourceOnDriveQuery and
 * OnTakeSnapshot return values to the caller.
 */
using System;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
   public interface IEditLinksToFilesView
   {
      IntPtr ViewHandle { get; }
      void OnBreakLink(IWOleLink link);
      void OnBreakLinkInstance(IWOleLink link, string linkId);
      void OnChangeSource(IWOleLink link);
      /// <summary>
      /// This overload takes the new source as a drive file path, as does the matching
      /// OnLinkInstanceChangeSource overload.
      /// </summary>
      void OnChangeSource(IWOleLink link, string newDriveFilePath);
      void OnCheckLinkSourceStatus(IWOleLink link);
      void OnClearView();
      void OnConvertLink(IWOleLink link);
      void OnConvertLinks(IWOleLink[] links);
      void OnEditLinkSource(IWOleLink link);
      void OnForceRefresh();
      void OnGotoLinkInstance(IWOleLink link, string linkId);
      void OnImportLink(IWOleLink link);
      void OnImportLinks(IWOleLink[] links);
      void OnInsertLinkFromWork();
      void OnInsertLinkAsIconFromWork();
      void OnInsertLinkFromLocal();
      void OnInsertLinkAsIconFromLocal();
      void OnLinkInstanceChangeSource(IWOleLink link, string linkId);
      void OnLinkInstanceChangeSource(IWOleLink link, string linkId, string newDriveFilePath);
      /// <summary>
      /// Takes links already sorted into one category; OnUpdateLinkState likewise names the
      /// category of the single link it updates.
      /// </summary>
      void OnListCategorizedLinks(EnumLinksToFilesLinkCategory cat, IWOleLink[] links);
      void OnPreviewLinkSource(IWOleLink link);
      void OnShowBlankViewMessage();
      void OnShowLinkSourceProperties(IWOleLink link);
      void OnShowLinkSourceTimeline(IWOleLink link);
      string OnSyncLinkSourceOnDrive(IWOleLink link);
      /// <summary>
      /// Returns a pair, a bool and a string, for the given link and syncId.
      /// </summary>
      Tuple<bool, string> OnSyncLinkSourceOnDriveQuery(IWOleLink link, string syncId);
      string OnTakeSnapshot();
      void OnUpdateLink(IWOleLink link);
      void OnUpdateLinks(IWOleLink[] links);
      void OnUpdateLinkState(EnumLinksToFilesLinkCategory cat, IWOleLink link);
      void OnViewLinkSource(IWOleLink link);

      event EventHandler ViewDestroyed;
      event EventHandler<WLinksToFilesViewLinkActionEventArgs> ViewLinkAction;
      event EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> ViewLinkInstanceAction;
      event EventHandler<WLinksToFilesViewLinksActionEventArgs> ViewLinksAction;
      event EventHandler ViewLoad;
      event EventHandler<WLinksToFilesViewRefreshEventArgs> ViewRefresh;
      event EventHandler<WLinksToFilesViewResetEventArgs> ViewReset;
   }
}
