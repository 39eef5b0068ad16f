/*
 * Form configured by write-only enable flags and an export options control; it returns the chosen
 * export parameters through ExportParams.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IfSaveAsFixedFormatDocumentForm : IfiwForm
    {
        Boolean EnableNewDocument { set; }
        Boolean EnableNewVersion { set; }
        IExportOptionsControl ExportOptionsCntrl { set; }

        IExportAsFixedFormatParams ExportParams { get; }
    }
}
