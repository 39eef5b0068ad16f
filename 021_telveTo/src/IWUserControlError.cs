/*
 * Contract for an error panel with a title pane and a detail pane, two message lines, detail text,
 * link text, a log file path and a click event for the log.
 */
using System;
using System.Drawing;

namespace telveTo
{
    public interface IWUserControlError
    {
        string ErrorTitle { get; set; }
        Font TitleFont { get; set; }

        bool TitlePaneVisible { get; set; }
        bool DetailPaneVisible { get; set; }

        string ErrorMessage { get; set; }
        string ErrorMessage2 { get; set; }

        string ErrorDetail { get; set; }
        string LinkText { get; set; }
        string LogFile { get; set; }

        /// <summary>
        /// Shows the panel using the title that ETitileDisplayType selects.
        /// </summary>
        void ShowMessage(ETitileDisplayType msgTitleType);
        /// <summary>
        /// Sets both message lines, the detail text and the log path in one call, with the title
        /// picked from ETitileDisplayType.
        /// </summary>
        void ShowErrorMessage(ETitileDisplayType msgTitleType, string msg1, string msg2, string errorDetail, string logPath);

        //1.Use customize issue title, not the predefined titles in ETitileDisplayType.Error;
        //2.Show log path
        void ShowErrorMessage(string msgTitle, string msg1, string msg2, string errorDetail, string logPath);

        /// <summary>
        /// Raised from the log link, where a handler can read LogFile.
        /// </summary>
        event EventHandler ShowLogFileClicked;
    }
}
