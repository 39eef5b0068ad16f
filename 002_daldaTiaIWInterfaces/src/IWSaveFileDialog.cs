/*
 * Mirrors the option properties of a Windows Forms save-file dialog. ShowDialog takes an owner
 * window and returns a DialogResult, and Dispose is declared directly rather than through
 * IDisposable.
 */
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    public interface IWSaveFileDialog
    {
        bool AddExtension { get; set; }
        bool CheckFileExists { get; set; }
        bool CheckPathExists { get; set; }
        string DefaultExt { get; set; }
        string FileName { get; set; }
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string InitialDirectory { get; set; }

        DialogResult ShowDialog(IWin32Window owner);
        void Dispose();
    }
}
