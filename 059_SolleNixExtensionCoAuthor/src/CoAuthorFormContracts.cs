// The co-authoring dialogs' contracts (form and view of each), moved here from the second designs
// of the forms (*.2.cs, IfCoAuthorCheckinForm.cs) and the *FormView.cs files, which are left out of
// the build; the fuller main forms implement them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    // moved here from CoAuthorPromptForm.2.cs
    public interface IfCoAuthorPromptForm
    {
        string Message { get; set; }
        System.Windows.Forms.DialogResult ShowDialog();
    }

    // moved here from CoAuthorProgressForm.2.cs
    public interface IfCoAuthorProgressForm
    {
        string Message { get; set; }
        System.Windows.Forms.DialogResult ShowDialog();
        void Terminate();

    }

    // moved here from IfCoAuthorCheckinForm.cs
    public interface IfCoAuthorCheckinForm
    {
        bool ReplaceOriginalEnabled { get; set; }
        bool NewVersionEnabled { get; set; }
        bool NewDocumentEnabled { get; set; }

        string Message { get; set; }

        bool ReplaceOriginalChecked { get; set; }
        bool NewVersionChecked { get; set; }
        bool NewDocumentChecked { get; set; }
        DialogResult ShowDialog();
    }

    // moved here from CoAuthorBackgroundCheckinForm.2.cs
    /// <summary>
    /// The operation applied to each queued document when the background check-in runs.
    /// </summary>
    public enum CoAuthorBackgroundOperation { CheckinAsNewVersion, CheckinReplaceOriginal, DeleteOnline, NewVersion = CheckinAsNewVersion, NoNewVersion = CheckinReplaceOriginal };
    public interface IfCoAuthorBackgroundCheckinForm
    {
        Form Object { get; }
        void AddDocument(IfOneDriveDocument odDoc, CoAuthorBackgroundOperation op);
        DialogResult ShowDialog();
    }

    // moved here from CoAuthorPromptFormView.cs
    public interface IfCoAuthorPromptFormView 
    {
        void SuspendViewLayout();
        void ResumeViewLayout();

        SizeF MeasureString(string message);
        Size GetMessageBoxSize();
        void ResizeView(int wDelta, int hDelta);

        void MoveYesButton(int hDist, int wDist);

        void MoveNoButton(int hDist, int wDist);

        void MoveOptionBox(int hDist, int wDist);

        void CheckOptionBox(bool check);

        bool IsOptionBoxChecked();

        void ShowMessage(string message);

        void CloseView(DialogResult result);

        event EventHandler ViewLoad;
        event FormClosingEventHandler ViewClosing;

        event EventHandler ButtonNoClicked;
        event EventHandler ButtonYesClicked;

        void MaximizeMessageBox();
    }

    // moved here from CoAuthorProgressFormView.cs
    public interface IfCoAuthorProgressFormView 
    {
        bool IsViewHandleCreated();

        void CloseView();

        void SuspendViewLayout();

        void ResumeViewLayout();

        void CenterViewToScreen();

        void LoadImage(int dpi);

        void RelocateImage(System.Drawing.Point location, System.Drawing.Size dimension);

        void ShowMessage(string message);

        SizeF MeasureMessage(string message);

        void RelocateMessageBox(System.Drawing.Point location);

        void SetViewClientSize(System.Drawing.Size dimension);
        event EventHandler ViewLoad;

        event EventHandler ViewTerminate;
    }

    // moved here from CoAuthorCheckinFormView.cs
    public interface IfCoAuthorCheckinFormView 
    {

        void CloseView(DialogResult result);
        bool IsOptionReplaceOriginalChecked();
        void EnableOptionReplaceOriginal(bool enable);
        void CheckOptionReplaceOriginal(bool check);

        bool IsOptionNewVersionChecked();
        void EnableOptionNewVersion(bool enable);
        void CheckOptionNewVersion(bool check);

        bool IsOptionNewDocumentChecked();
        void EnableOptionNewDocument(bool enable);
        void CheckOptionNewDocument(bool check);

        bool IsOptionEmailPreviewChecked();
        void CheckOptionEmailPreview(bool check);
        void MaximizeMessageBox();

        void ShowMessage(string message);

        void SuspendViewLayout();
        void ResumeViewLayout();

        SizeF MeasureString(string message);
        Size GetMessageBoxSize();

        void ResizeView(int wDelta, int hDelta);

        void MoveYesButton(int hDist, int wDist);

        void MoveNoButton(int hDist, int wDist);

        void MoveOptionBoxEmailPreview(int hDist, int wDist);

        void MoveOptionsGroup(int hDist, int wDist);

        event EventHandler ViewLoad;
        event FormClosingEventHandler ViewClosing;

        event EventHandler ButtonNoClicked;
        event EventHandler ButtonYesClicked;

    }

    // the worklist form's view (CoAuthorWorklistUxForm.FormView); no view design of it shipped and
    // nothing calls a member of it
    public interface IfCoAuthorWorklistUxFormView
    {
    }
}
