/*
 * Describes the control that lists the active file's OLE links and reports user actions on them. A
 * caller places it on a form through AddToControls, fills it with ShowLinks, and handles the
 * events. Each event is raised for one action on a single link, a link instance or a set of links.
 */
using System;
using System.Windows.Forms;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
   public interface IEditLinksToFilesControl
   {
      IWAddinFile ActiveFile { get; }
      void AddToControls(Control.ControlCollection controls);
      void ShowLinks(IWAddinFile activeFile, IWOleLink[] links);

      event EventHandler<WOleLinksActionEventArgs> BreakLink;
      event EventHandler<WOleLinkInstanceActionEventArgs> BreakLinkInstance;
      event EventHandler<WOleLinkChangeSourceEventArgs> ChangeLinkSource;
      event EventHandler<WOleLinkInstanceChangeSourceEventArgs> ChangeLinkInstanceSource;
      /// <summary>
      /// Some events carry the link itself as the event data instead of an EventArgs subclass, and
      /// ConvertLinks carries an array of links.
      /// </summary>
      event EventHandler<IWOleLink> CheckLinkStatus;
      event EventHandler<IWOleLink> ConvertLink;
      event EventHandler<IWOleLink[]> ConvertLinks;
      event EventHandler<WOleLinkActionEventArgs> EditLinkSource;
      event EventHandler<WOleLinkInstanceActionEventArgs> GotoLinkInstance;
      event EventHandler<WOleLinksActionEventArgs> ImportLinks;
      event EventHandler<WOleLinkActionEventArgs> InsertLink;
      event EventHandler<WOleLinkActionEventArgs> InsertLinkAsIcon;
      event EventHandler<WOleLinkActionEventArgs> InsertLinkFromLocal;
      event EventHandler<WOleLinkActionEventArgs> InsertLinkFromLocalAsIcon;
      event EventHandler<IWOleLink> PreviewLinkSource;
      event EventHandler RefreshView;
      event EventHandler<IWOleLink> ShowLinkSourceProperties;
      event EventHandler<IWOleLink> ShowLinkSourceTimeline;
      /// <summary>
      /// SyncLinkSourceOnDrive and its Query variant have their own argument types, separate from
      /// the plain link-action arguments.
      /// </summary>
      event EventHandler<WOleLinkSyncOnDriveEventArgs> SyncLinkSourceOnDrive;
      event EventHandler<WOleLinkSyncOnDriveQueryEventArgs> SyncLinkSourceOnDriveQuery;
      event EventHandler<WOleLinksActionEventArgs> UpdateLinks;
      event EventHandler<WOleLinkActionEventArgs> ViewLinkSource;
   }
}
