// The offline sync window (IfiwSyncOfflineForm): a dialog holding the control the sync pane is put
// into, for hosts without a task pane (Acrobat).
using System;
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace iwForms
{
    public class iwSyncOfflineForm : Form, IfiwSyncOfflineForm
    {
        public iwSyncOfflineForm(Control content)
        {
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Controls.Add(content);
        }

        /// <summary>Replaceable factory: the window around the given content control.</summary>
        public static Func<Control, IfiwSyncOfflineForm> CreateInstance { get; set; } = content => new iwSyncOfflineForm(content);

        public DialogResult ShowForm() => ShowDialog();
        public DialogResult ShowForm(IWin32Window owner) => ShowDialog(owner);
        public void CloseForm() => Close();
        public void DisposeForm() => Dispose();
    }
}
