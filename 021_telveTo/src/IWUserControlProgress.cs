/*
 * Contract for a progress panel with a title pane and a progress pane that shows detail text.
 */
using System.Drawing;

namespace telveTo
{
    public interface IWUserControlProgress
    {
        string Title { get; set; }

        Font TitleFont { get; set; }

        bool TitlePaneVisible { get;set; }
        bool ProgressPaneVisible { get; set; }

        string DetailTag { get; set; }
        string DetailInfo { get; set; }

        /// <summary>
        /// Switches to the given EProgressView and updates the detail text and percentage in one
        /// call.
        /// </summary>
        void ShowProgressView(EProgressView progressView, string detailInfo, int percentComplete);
    }
}
