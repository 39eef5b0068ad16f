/*
 * Presenter for a check-in dialog that offers three options (replace the original, a new version,
 * a new document) and an email preview box. On ViewLoad it copies its Enabled, Checked and Message
 * properties into the view, ticks the preview box from the CoAuthorConfigure review-in-Outlook
 * setting and grows the view to fit the message. Yes and No close the view with DialogResult.OK or
 * Cancel. On ViewClosing the option states are copied back into the presenter, so the caller sets
 * the properties before showing the dialog and reads the Checked values afterwards.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorCheckinFormPresenter
    {
        protected IfCoAuthorCheckinFormView View { get; set; }
        public CoAuthorCheckinFormPresenter(IfCoAuthorCheckinFormView v)
        {
            View = v;
            RegisterEventHandlers();
        }

        void RegisterEventHandlers()
        {
            View.ViewLoad += new EventHandler(View_ViewLoad);
            View.ViewClosing += new FormClosingEventHandler(View_ViewClosing);
            View.ButtonNoClicked += new EventHandler(View_ButtonNoClicked);
            View.ButtonYesClicked += new EventHandler(View_ButtonYesClicked);
        }

        /// <summary>
        /// Set these seven properties before the view raises ViewLoad; they are only pushed into
        /// the view then. The three Checked values are overwritten when the view closes, so after
        /// the dialog they hold the user's choice.
        /// </summary>
        public bool ReplaceOriginalEnabled { get; set; }
        public bool NewVersionEnabled { get; set; }
        public bool NewDocumentEnabled { get; set; }
        public string Message { get; set; }
        public bool ReplaceOriginalChecked { get; set; }
        public bool NewVersionChecked { get; set; }
        public bool NewDocumentChecked { get; set; }

        void
        View_ButtonYesClicked(Object sender,
                              System.EventArgs e)
        {
            View.CloseView(DialogResult.OK);
        }

        void
        View_ButtonNoClicked(Object sender,
                             EventArgs e)
        {
            View.CloseView(DialogResult.Cancel);
        }

        void
        View_ViewClosing(Object sender,
                         FormClosingEventArgs e)
        {
            // The view's option states are copied into the presenter's properties so that the
            // caller can read the final choice from the presenter once the dialog has returned.
            ReplaceOriginalChecked = View.IsOptionReplaceOriginalChecked();
            NewVersionChecked = View.IsOptionNewVersionChecked();
            NewDocumentChecked = View.IsOptionNewDocumentChecked();

            // The preview choice is not kept in a property; it is written through
            // CoAuthorConfigure, which changes the setting that ViewLoad reads the next time a
            // dialog opens.
            CoAuthorConfigure.EnableReviewInOutlook(View.IsOptionEmailPreviewChecked());
        }

        void
        View_ViewLoad(Object sender,
                      System.EventArgs e)
        {
            View.EnableOptionReplaceOriginal(ReplaceOriginalEnabled);
            View.EnableOptionNewVersion(NewVersionEnabled);
            View.EnableOptionNewDocument(NewDocumentEnabled);

            View.CheckOptionReplaceOriginal(ReplaceOriginalChecked);
            View.CheckOptionNewVersion(NewVersionChecked);
            View.CheckOptionNewDocument(NewDocumentChecked);

            View.MaximizeMessageBox();
            View.ShowMessage(Message);

            View.CheckOptionEmailPreview(CoAuthorConfigure.IsReviewInOutlookEnabled());

            RecalcLayout();
        }

        void
        RecalcLayout()
        {
            View.SuspendViewLayout();

            // The height of "Ag" stands for one line of text, and whatever the message box holds
            // beyond that is extra height. For a 60-pixel box and a 15-pixel line, the view grows
            // by 45 and the buttons, preview box and options group each get the same 45. A message
            // of one line or less gives zero or a negative value and leaves the layout unchanged.
            SizeF messageString = View.MeasureString("Ag");  /* Ag - to determine a proper text string height */
            Int32 messageBoxHeight = (int)(View.GetMessageBoxSize().Height - messageString.Height);

            if (messageBoxHeight > 0)
            {
                View.ResizeView(0, messageBoxHeight);

                View.MoveYesButton(messageBoxHeight, 0);
                View.MoveNoButton(messageBoxHeight, 0);
                View.MoveOptionBoxEmailPreview(messageBoxHeight, 0);
                View.MoveOptionsGroup(messageBoxHeight, 0);
            }
            View.ResumeViewLayout();
        }
    }
}
