/*
 * Describes one task pane for a single link category. Its title, action, banner color and
 * visibility are set through properties. SetAndShow fills the pane, ClearAndHide empties it, and
 * UpdateLinkState refreshes one link.
 */
using daldaTia.IWInterfaces;
using System;
using System.Drawing;

namespace Com.daldaTia.iwAddinExtension
{
   public interface IUserControlCategorizedLinksToFiles
   {
      EnumLinksToFilesLinkCategory LinkCategory { get; set; }
      string PaneTitle { get; set; }
      EnumOleLinkAction PaneAction { get; set; }
      string PaneActionTitle { get; set; }
      string PaneActionTooltipText { get; set; }
      Color PaneBannerColor { get; set; }
      bool PaneVisible { get; set; }
      void ClearAndHide();
      void SetAndShow(IWOleLink[] links);
      void UpdateLinkState(IWOleLink link);

      event EventHandler<WLinksToFilesViewLinksActionEventArgs> LinksAction;
      event EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> LinkInstanceAction;
   }
}
