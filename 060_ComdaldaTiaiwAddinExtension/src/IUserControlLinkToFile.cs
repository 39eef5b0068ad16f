/*
 * Describes the control for one link, which exposes the link's source name and state and reports
 * actions on link instances.
 */
using daldaTia.IWInterfaces;
using System;

namespace Com.daldaTia.iwAddinExtension
{
   public interface IUserControlLinkToFile
   {
      string LinkSourceFullName { get; }
      IWOleLinkState LinkState { get; }
      void UpdateLinkState(IWOleLink link);

      event EventHandler<WLinksToFilesViewLinkInstanceActionEventArgs> LinkInstanceAction;
   }
}
