/*
 * Adapts the Project export options form to the IExportOptionsControl contract using
 * auto-properties. The constructor gives the parameters to a new form, and the host's values are
 * buffered until Show copies them into the form and shows it inside the given parent. OnOk and
 * Dispose are passed to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using daldaTia.IWInterfaces;

using MSProject=Microsoft.Office.Interop.MSProject;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    class ProjectExportOptionsControl : IExportOptionsControl
    {
        protected ProjectOptionsForm _optionsCntrl = null;
        public ProjectExportOptionsControl(ExportProjectParameters param)
        {
            _optionsCntrl = new ProjectOptionsForm();
            _optionsCntrl.ExportParams = param;

            // Reading the value back from the form makes ExportFixedParams refer to the same
            // object the form edits.
            this.ExportFixedParams = _optionsCntrl.ExportParams;
        }
        public IExportAsFixedFormatParams ExportFixedParams
        {
            get;
            private set;
        }
        public Point Location
        {
            // The private getters make these properties write-only to callers; only Show reads
            // them.
            private get;
            set;
        }
        public int Height
        {
            private get;
            set;
        }
        public int Width
        {
            private get;
            set;
        }
        public object ActiveDocument
        {
            private get;
            set;
        }
        public void Show(object objParent)
        {
            // The as casts turn a value of the wrong type into null instead of throwing.
            _optionsCntrl.Doc2Convert = ActiveDocument as MSProject.Project;
            _optionsCntrl.ExportParams = ExportFixedParams as ExportProjectParameters;

            _optionsCntrl.Location = Location;
            _optionsCntrl.Width = Width;
            _optionsCntrl.Height = Height;

            // objParent must be a Control; any other object throws InvalidCastException.
            _optionsCntrl.Parent = (Control)objParent;
            _optionsCntrl.Visible = true;
            _optionsCntrl.Show();
        }
        public void OnOk()
        {
            _optionsCntrl.OnOk();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                _optionsCntrl.Dispose();
            }
        }
    }
}
