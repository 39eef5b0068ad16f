/*
 * Adapts the Word export options form to the IExportOptionsControl contract. The constructor gives
 * the Word parameters to a new form, and write-only properties hold the host's document, position
 * and size until Show copies them into the form and shows it inside the given parent. OnOk and
 * Dispose are passed to the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Office.Interop.Word;

using daldaTia.IWInterfaces;

using System.Diagnostics.CodeAnalysis;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    /// <summary>
    /// Excluded from code coverage measurement.
    /// </summary>
    [ExcludeFromCodeCoverage]
    class WordExportOptionsControl : IExportOptionsControl
    {
        protected WordOptionsForm _optionsCntrl = null;
        protected IExportAsFixedFormatParams _ExportedParams = null;
        public WordExportOptionsControl(ExportWordParameters wordParam)
        {
            _optionsCntrl = new WordOptionsForm();
            _optionsCntrl.ExportParams = wordParam;

            // Reading the value back from the form makes ExportFixedParams refer to the same
            // object the form edits.
            _ExportedParams = _optionsCntrl.ExportParams;
        }
        /// <summary>
        /// Read-only in this class, unlike the Excel and PowerPoint wrappers, so the parameter
        /// object cannot be replaced after construction.
        /// </summary>
        public IExportAsFixedFormatParams ExportFixedParams
        {
            get
            {
                return _ExportedParams;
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

        Document _ActiveDoc;
        public object ActiveDocument
        {
            set
            {
                // A direct cast to the Word Document type; any other object throws
                // InvalidCastException here.
                _ActiveDoc = (Document)value;
            }
        }
        public void Show(object objParent)
        {
            _optionsCntrl.Doc2Convert = _ActiveDoc;
            _optionsCntrl.ExportParams = _ExportedParams as ExportWordParameters;

            _optionsCntrl.Location = _Location;
            _optionsCntrl.Width = _nWidth;
            _optionsCntrl.Height = _nHeight;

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
