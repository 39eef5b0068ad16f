/*
 * Describes a configurable confirmation box: set its texts, call ShowMessageBox, then read the
 * read-only DoNotShowAgainOption.
 */
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
   public interface IEditLinksToFilesMessageBox
   {
      string DialogTitle { get; set; }
      string DialogMessage { get; set; }
      string OkButtonCaption { get; set; }
      string CancelButtonCaption { get; set; }
      bool DoNotShowAgainOption { get; }
      DialogResult ShowMessageBox();
   }
}
