/*
 * Adapts the Excel export options form to the IExportOptionsControl contract. The constructor
 * hands the Excel parameters to a new form, and write-only properties hold the host's workbook,
 * position and size until Show pushes them all into the form and displays it inside the given
 * parent. OnOk passes to the form, which copies its controls back into the parameters and persists
 * them. Dispose disposes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;

using daldaTia.IWInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    class ExcelExportOptionsCntrl : IExportOptionsControl
    {
        protected ExcelOptionsForm _optionsCntrl=null;
        protected IExportAsFixedFormatParams _ExportedParams=null;
        public ExcelExportOptionsCntrl(ExportExcelParameters excelParam)
        {
            _optionsCntrl = new ExcelOptionsForm();
            _optionsCntrl.ExportParams = excelParam;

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
                _ExportedParams = value;
            }
        }
        private System.Drawing.Point _Location;
        public System.Drawing.Point Location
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

        Workbook _ActiveDoc;
        public object ActiveDocument
        {
            set
            {
                // A direct cast, so setting anything other than a Workbook throws
                // InvalidCastException here rather than later in Show.
                _ActiveDoc = (Workbook)value;
            }
        }
        public void Show(object objParent)
        {
            _optionsCntrl.Doc2Convert = _ActiveDoc;
            // The as cast yields null if ExportFixedParams was replaced by another parameter type;
            // the form then creates its own default instance when it loads.
            _optionsCntrl.ExportParams = _ExportedParams as ExportExcelParameters;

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
