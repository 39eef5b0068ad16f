using System.Windows.Forms;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// The progress window that WWaitCursor shows while a long call runs (frmProgressForm).
    /// </summary>
    public interface IMProgressForm
    {
        string Message { get; set; }

        int MinOnScreenTime { get; set; }

        DialogResult ShowDialog();

        void Terminate();
    }
}
