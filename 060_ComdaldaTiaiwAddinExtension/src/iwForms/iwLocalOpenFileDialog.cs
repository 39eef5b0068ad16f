// The local file picker (IfiwLocalOpenFileDialog) over the WinForms open-file dialog.
using System.Windows.Forms;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace iwForms
{
    public class iwLocalOpenFileDialog : IfiwLocalOpenFileDialog
    {
        private readonly OpenFileDialog _dialog = new OpenFileDialog();

        /// <summary>A UI plug-in's picker when one is loaded, else this one.</summary>
        public static IfiwLocalOpenFileDialog CreateInstance() =>
            WUIPluginLoader.Load<IfiwLocalOpenFileDialog>() ?? new iwLocalOpenFileDialog();

        public bool CheckFileExists { get => _dialog.CheckFileExists; set => _dialog.CheckFileExists = value; }
        public bool CheckPathExists { get => _dialog.CheckPathExists; set => _dialog.CheckPathExists = value; }
        public string InitialDirectory { get => _dialog.InitialDirectory; set => _dialog.InitialDirectory = value; }
        public string Title { get => _dialog.Title; set => _dialog.Title = value; }
        public bool Multiselect { get => _dialog.Multiselect; set => _dialog.Multiselect = value; }
        public string FileName { get => _dialog.FileName; set => _dialog.FileName = value; }

        public DialogResult ShowForm() => _dialog.ShowDialog();
        public DialogResult ShowForm(IWin32Window owner) => _dialog.ShowDialog(owner);
        public void CloseForm() { }
        public void DisposeForm() => _dialog.Dispose();
    }
}
