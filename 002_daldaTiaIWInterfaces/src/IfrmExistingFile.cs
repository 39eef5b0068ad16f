/*
 * Declares a dialog with display text, to-do text and two rbButton labels, exposing SelectedIdx
 * read-only and a ShowDialog that returns a DialogResult.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IfrmExistingFile
    {
        string DisplayText { set; }
        string rbButton1Text { set; }
        string rbButton2Text { set; }
        int SelectedIdx { get; }
        string ToDoText { set; }
        DialogResult ShowDialog();
    }
}
