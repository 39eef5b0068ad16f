/*
 * Describes a banner that summarizes the links passed to ShowLinksInfo and raises events to open
 * the links pane, close the pane, or show online help.
 */
using System;
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
   public interface ILinksToFilesBannerControl
   {
      Control ParentControl { get; }
      void AddToControls(Control.ControlCollection controls);
      void ShowLinksInfo(IWOleLink[] links);

      event EventHandler OpenLinksToFilesPane;
      event EventHandler ClosePane;
      event EventHandler ShowOnlineHelp;
   }
}
