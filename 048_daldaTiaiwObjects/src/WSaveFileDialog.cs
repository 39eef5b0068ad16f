/*
 * Wraps a Windows Forms SaveFileDialog behind IWSaveFileDialog. Each property reads or writes the
 * same property on the wrapped dialog, ShowDialog shows it, and Dispose disposes it. The wrapped
 * dialog is created in the constructor and can be swapped through the SaveFileDialog property.
 * After a swap, the forwarding properties and Dispose act on the new instance.
 */
using daldaTia.IWInterfaces;
using System.Windows.Forms;

namespace daldaTia.iwObjects
{
    public class WSaveFileDialog : IWSaveFileDialog, System.IDisposable
    {
        private SaveFileDialog _saveFileDialog;

        public WSaveFileDialog()
        {
            this._saveFileDialog = new SaveFileDialog();
        }

        // Wrapper Property exposing base control object
        public System.Windows.Forms.SaveFileDialog SaveFileDialog
        {
            get { return this._saveFileDialog; }
            // Assigning a new dialog does not dispose the one it replaces.
            set { this._saveFileDialog = value; }
        }

        public bool AddExtension
        {
            get { return this._saveFileDialog.AddExtension; }
            set { this._saveFileDialog.AddExtension = value; }
        }

        public bool CheckFileExists
        {
            get { return this._saveFileDialog.CheckFileExists; }
            set { this._saveFileDialog.CheckFileExists = value; }
        }

        public bool CheckPathExists
        {
            get { return this._saveFileDialog.CheckPathExists; }
            set { this._saveFileDialog.CheckPathExists = value; }
        }

        public string DefaultExt
        {
            get { return this._saveFileDialog.DefaultExt; }
            set { this._saveFileDialog.DefaultExt = value; }
        }

        public string FileName
        {
            get { return this._saveFileDialog.FileName; }
            set { this._saveFileDialog.FileName = value; }
        }

        public string Filter
        {
            get { return this._saveFileDialog.Filter; }
            set { this._saveFileDialog.Filter = value; }
        }

        public int FilterIndex
        {
            get { return this._saveFileDialog.FilterIndex; }
            set { this._saveFileDialog.FilterIndex = value; }
        }

        public string InitialDirectory
        {
            get { return this._saveFileDialog.InitialDirectory; }
            set { this._saveFileDialog.InitialDirectory = value; }
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            // A null owner uses the parameterless overload, which shows the dialog with a default
            // owner instead of a given window.
            if (owner == null)
            {
                return this._saveFileDialog.ShowDialog();
            }
            else
            {
                return this._saveFileDialog.ShowDialog(owner);
            }
        }

        #region IDispose implementation

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path releases the dialog, since there is no finalizer that would call
        /// Dispose(false).
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._saveFileDialog.Dispose();
            }
        }

        #endregion
    }
}
