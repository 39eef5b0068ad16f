/*
 * Adapts the PowerPoint export options form to the IExportOptionsControl contract. The constructor
 * gives the PowerPoint parameters to a new form, and write-only properties hold the host's
 * presentation, position and size until Show copies them into the form and shows it inside the
 * given parent. OnOk and Dispose are passed straight to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop;
using Microsoft.Office.Interop.PowerPoint;

using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    class PowerPointExportOptionsCntrl : IExportOptionsControl
    {
        protected PPOptionsForm _optionsCntrl = null;
        protected IExportAsFixedFormatParams _ExportedParams = null;
        public PowerPointExportOptionsCntrl(ExportPowerPointParameters powerPointParam)
        {
            _optionsCntrl = new PPOptionsForm();
            _optionsCntrl.ExportParams = powerPointParam;

            // Reading the value back from the form makes ExportFixedParams refer to the same
            // object the form edits.
            _ExportedParams = _optionsCntrl.ExportParams;
        }
        public IExportAsFixedFormatParams ExportFixedParams
        {
            get
            {
                return _ExportedParams;
            }
            set
            {
                // A replacement that is not an ExportPowerPointParameters reaches the form as null
                // in Show.
                _ExportedParams = value;
            }
        }
        private Point _Location;
        public Point Location
        {
            set
            {
                _Location = value;
            }
        }
        private int _nHeight;
        public int Height
        {
            set
            {
                _nHeight = value;
            }
        }
        private int _nWidth;
        public int Width
        {
            set
            {
                _nWidth = value;
            }
        }

        Presentation _ActiveDoc;
        public object ActiveDocument
        {
            set
            {
                // A direct cast, so setting anything other than a Presentation throws
                // InvalidCastException here.
                _ActiveDoc = (Presentation)value;
            }
        }
        public void Show(object objParent)
        {
            _optionsCntrl.Doc2Convert = _ActiveDoc;
            _optionsCntrl.ExportParams = _ExportedParams as ExportPowerPointParameters;

            _optionsCntrl.Location = _Location;
            _optionsCntrl.Width = _nWidth;
            _optionsCntrl.Height = _nHeight;

            // objParent must be a Control; any other object throws InvalidCastException before the
            // form is shown.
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
