/*
 * Presenter for a yes/no prompt dialog. On ViewLoad it shows Message, ticks its single option box
 * from the review-in-Outlook setting and grows the view to fit the message. Yes and No close the
 * view with DialogResult.Yes or No. On ViewClosing the option box state is written back to that
 * setting through CoAuthorConfigure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorPromptFormPresenter
    {
        protected IfCoAuthorPromptFormView View { get; set; }
        public CoAuthorPromptFormPresenter(IfCoAuthorPromptFormView v)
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

        void
        View_ButtonYesClicked(Object sender,
                              System.EventArgs e)
        {
            View.CloseView(DialogResult.Yes);
        }

        void
        View_ButtonNoClicked(Object sender,
                             EventArgs e)
        {
            View.CloseView(DialogResult.No);
        }

        void
        View_ViewClosing(Object sender,
                         FormClosingEventArgs e)
        {
            CoAuthorConfigure.EnableReviewInOutlook(View.IsOptionBoxChecked());
        }

        void
        View_ViewLoad(Object sender,
                      EventArgs e)
        {
            View.MaximizeMessageBox();
            View.ShowMessage(Message);

            View.CheckOptionBox(CoAuthorConfigure.IsReviewInOutlookEnabled());

            RecalcLayout();
        }

        /// <summary>
        /// Set this before ViewLoad; changing it afterwards does not update the view.
        /// </summary>
        public string Message { get; set; }

        protected virtual void
        RecalcLayout()
        {
            View.SuspendViewLayout();

            // The rule is the same as in the check-in dialog: the box height minus one "Ag" line
            // is the extra space. A 45-pixel box with a 15-pixel line adds 30 to the view and
            // moves the buttons and option box by 30; a result of zero or less changes nothing.
            // The method is virtual, so a subclass can also place extra controls.
            SizeF messageString = View.MeasureString("Ag"); /* Ag - to determine a proper text string height */
            Int32 messageBoxHeight = (int)(View.GetMessageBoxSize().Height - messageString.Height);

            if (messageBoxHeight > 0)
            {
                View.ResizeView(0, messageBoxHeight);
                View.MoveYesButton(messageBoxHeight, 0);
                View.MoveNoButton(messageBoxHeight, 0);
                View.MoveOptionBox(messageBoxHeight, 0);
            }
            View.ResumeViewLayout();
        }
    }
}
